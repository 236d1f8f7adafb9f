using UnityEngine;

/// <summary>
/// Singleton keeping the ten best scores, best first, in PlayerPrefs.
/// </summary>
public class Highscores : MonoBehaviour
{
	const int NUM_ROWS = 10;

	public static Highscores Instance;

	/// <summary>
	/// The score of the game just ended, put in the table by AddHighScoreName.
	/// </summary>
	public int NextHighScore;

	void Awake()
	{
		if( Instance == null )
		{
			Instance = this;
		}
		else
		{
			throw new System.ApplicationException( "Class should be singleton" );
		}
	}

	// True when the score beats the lowest row; a row never filled holds 0
	public bool IsHighScore( int score )
	{
		string name;
		int lowest;
		GetScoreInfo( NUM_ROWS - 1, out name, out lowest );
		return score > lowest;
	}

	public void GetScoreInfo( int i, out string name, out int score )
	{
		name = PlayerPrefs.GetString( "HighScoreName" + i, "" );
		score = PlayerPrefs.GetInt( "HighScore" + i, 0 );
	}

	public string PlayerName()
	{
		return PlayerPrefs.GetString( "PlayerName", "Player" );
	}

	public void AddHighScoreName( string name )
	{
		// Rows scoring less move down one, from the bottom up; the tenth falls off
		int rank = NUM_ROWS;
		for( int i = NUM_ROWS - 1; i >= 0; --i )
		{
			string rowName;
			int rowScore;
			GetScoreInfo( i, out rowName, out rowScore );
			if( rowScore >= NextHighScore )
			{
				break;
			}
			if( i + 1 < NUM_ROWS )
			{
				SetScoreInfo( i + 1, rowName, rowScore );
			}
			rank = i;
		}
		if( rank < NUM_ROWS )
		{
			SetScoreInfo( rank, name, NextHighScore );
		}
	}

	void SetScoreInfo( int i, string name, int score )
	{
		PlayerPrefs.SetString( "HighScoreName" + i, name );
		PlayerPrefs.SetInt( "HighScore" + i, score );
	}
}
