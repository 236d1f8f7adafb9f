using UnityEngine;

/// <summary>
/// Colours the terrain: Color0 until the fall begins, then toward Color1 as the player comes down.
/// </summary>
public class TerrainColor : MonoBehaviour
{
	public Color Color0 = new Color( 0.3f, 0.6f, 0.2f );
	public Color Color1 = new Color( 0.9f, 0.8f, 0.4f );
	public bool Falling;

	float fallStart;

	void Update()
	{
		float height = Master.Instance.Player.transform.position.y;
		if( !Falling )
		{
			fallStart = height;
		}
		// 0 where the fall began, 1 on the ground
		float fallen = ( Falling && fallStart > 0f ) ? ( fallStart - height ) / fallStart : 0f;
		GetComponent< Renderer >().material.SetColor( "_Color", Color.Lerp( Color0, Color1, fallen ) );
	}
}
