using UnityEngine;

/// <summary>
/// One level of the climb; its child objects are spread over its height.
/// </summary>
public class Level : MonoBehaviour
{
	/// <summary>
	/// Set by Master from its LevelHeight.
	/// </summary>
	public float PlayHeight;

	// Places the children above the level's position: at random heights with RandomLevels,
	// evenly without.
	public void Rebuild()
	{
		int i = 0;
		foreach( Transform child in transform )
		{
			Vector3 position = child.localPosition;
			++i;
			position.y = Master.Instance.RandomLevels ? Random.Range( 0f, PlayHeight ) : PlayHeight * i / ( transform.childCount + 1 );
			child.localPosition = position;
		}
	}
}
