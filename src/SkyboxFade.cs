/*
 * Each frame maps the player's bounce peak height between MinHeight and MaxHeight onto 0 to 1.
 * That value sets the skybox tint alpha and blends the light color and the fog color.
 */
using UnityEngine;

public class SkyboxFade : MonoBehaviour 
{
	public float MinHeight;
	public float MaxHeight;

	public Color LightColor0;
	public Color LightColor1;
	public Light LightComponent;

	public Color FogColor0;
	public Color FogColor1;

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
		GameObject player = Master.Instance.Player;
		Bounce bounce = player.GetComponent< Bounce >();
		float playerLevel = bounce.PeakHeight;

		// For example, MinHeight 100, MaxHeight 300 and a peak of 250 give 0.75; heights outside
		// the range clamp to 0 or 1.
		float playerPercentageAboveMinimum = Mathf.Clamp01( ( playerLevel - MinHeight ) / ( MaxHeight - MinHeight ) );

		Color tint = this.GetComponent< Renderer >().material.GetColor( "_Tint" );
		tint.a = playerPercentageAboveMinimum;
		this.GetComponent< Renderer >().material.SetColor( "_Tint", tint );
		Color lightColor = Color.Lerp( LightColor0, LightColor1, playerPercentageAboveMinimum );
		LightComponent.color = lightColor;

		Color fogColor = Color.Lerp( FogColor0, FogColor1, playerPercentageAboveMinimum );
		RenderSettings.fogColor = fogColor;
	}
}
