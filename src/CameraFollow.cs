using UnityEngine;

/// <summary>
/// Keeps the camera at Offset from FollowObject; with none it stays where it is.
/// </summary>
public class CameraFollow : MonoBehaviour
{
	public GameObject FollowObject;
	public Vector3 Offset = new Vector3( 0f, 5f, -20f );

	// After every Update, so the camera sees where the player ended the frame
	void LateUpdate()
	{
		if( FollowObject )
		{
			transform.position = FollowObject.transform.position + Offset;
		}
	}
}
