using UnityEngine;

public class MusicTrigger : MonoBehaviour 
{
	/// <summary>
	/// Track to start as soon as this object starts; NONE leaves the music unchanged.
	/// </summary>
	public MusicManager.MusicState OnStart = MusicManager.MusicState.NONE;
	// Use this for initialization
	void Start () 
	{
		if( OnStart != MusicManager.MusicState.NONE )
		{
			MusicManager.Instance.PlayMusic( OnStart );
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	public void Trigger( MusicManager.MusicState state )
	{
		MusicManager.Instance.PlayMusic( state );
	}
}
