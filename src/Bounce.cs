using UnityEngine;

/// <summary>
/// Bounces the player on the floor of the level it is in, launching it again at the same speed
/// each time it comes back down.
/// </summary>
public class Bounce : MonoBehaviour
{
	public float Gravity = 30f;
	public float LaunchSpeed = 30f;

	/// <summary>
	/// The top of the current bounce.
	/// </summary>
	public float PeakHeight;

	float speed;

	void Update()
	{
		Vector3 position = transform.position;
		// The floor is the highest level start at or below the player
		float floor = 0f;
		foreach( Vector3 start in Master.Instance.LevelStartPosition )
		{
			if( start.y <= position.y )
			{
				floor = start.y;
			}
		}

		speed -= Gravity * Time.deltaTime;
		position.y += speed * Time.deltaTime;
		if( position.y <= floor )
		{
			position.y = floor;
			speed = LaunchSpeed;
			PeakHeight = floor + LaunchSpeed * LaunchSpeed / ( 2f * Gravity );
		}
		transform.position = position;
	}
}
