/*
 * Fills the attached terrain's heightmap with the clamped sum of two scaled Perlin noise layers.
 * It runs in edit mode, so Start caches the terrain and Generate can be used outside play.
 */
using UnityEngine;

[ExecuteInEditMode]
public class RandomTerrain : MonoBehaviour 
{
	public float TileSize = 1f;
	public float Offset;
	public float DeltaX;
	public float DeltaY;
	public float HeightScale = 1f;

	public float TileSize2 = 1f;
	public float Offset2;
	public float DeltaX2;
	public float DeltaY2;
	public float HeightScale2 = 1f;

	Terrain terrain;

	// Use this for initialization
	void Start () 
	{
		terrain = GetComponent< Terrain >();
	}
	
	// Update is called once per frame
	void Update () 
	{
	}

	public void Generate()
	{
		int width = terrain.terrainData.heightmapWidth;
		int height = terrain.terrainData.heightmapHeight;
		float[,] terrainHeight = new float[ width, height ];

		float w = width;
		float h = height;

		for( int i = 0; i < height; ++i )
		{
			for( int j = 0; j < width; ++j )
			{
				// Each layer samples noise at (index + delta) / size * tile size, adds its offset
				// and scales the result, and the sum is clamped to 0..1. With TileSize 2 and delta
				// 0, x runs from 0 to just under 2 across the width.
				terrainHeight[ j, i ] = Mathf.Clamp01( ( Mathf.PerlinNoise(( j + DeltaX ) / w * TileSize, ( i + DeltaY ) / h * TileSize ) + Offset ) * HeightScale
				                     + ( Mathf.PerlinNoise(( j + DeltaX2 ) / w * TileSize2, ( i + DeltaY2 ) / h * TileSize2 ) + Offset2 ) * HeightScale2 );
			}
		}

		terrain.terrainData.SetHeights( 0, 0, terrainHeight );
	}
}
