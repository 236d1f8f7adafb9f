using UnityEngine;
using UnityEngine.UI;

public class SetHighScoreName : MonoBehaviour 
{
	public InputField input;

	// Use this for initialization
	void Start () 
	{
		// Fill the field with the default or previous name
		input.text = Highscores.Instance.PlayerName();
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	public void SetHighScore()
	{
		string name = input.text;
		PlayerPrefs.SetString( "PlayerName", name );
		// The name is also stored as PlayerName, which seeds the input field next time.
		Highscores.Instance.AddHighScoreName( name );
	}
}
