using UnityEngine;

/// <summary>
/// The last fall: the player falls faster and faster until it lands on the ground at height 0.
/// </summary>
public class Fall : MonoBehaviour
{
	public float Gravity = 30f;

	float speed;

	public void Init()
	{
		speed = 0f;
	}

	void Update()
	{
		Vector3 position = transform.position;
		speed += Gravity * Time.deltaTime;
		position.y = Mathf.Clamp( position.y - speed * Time.deltaTime, 0f, position.y );
		transform.position = position;
	}
}
