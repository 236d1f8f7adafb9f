using UnityEngine;

/// <summary>
/// Singleton holding the counters of the game in play, shown on the HUD.
/// </summary>
public class GameState : MonoBehaviour
{
	public static GameState Instance;

	public int Score;
	public int Seeds;
	public int Petals;
	public int Stars;
	/// <summary>
	/// The ad reward, shown on the sun counter.
	/// </summary>
	public int Sunflowers;
	public int AdsWatched;
	public bool WaitingForAd;
	public int LevelBonus = 1000;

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

	// A new game: every counter back to zero
	public void Reset()
	{
		Restart();
		Sunflowers = 0;
		AdsWatched = 0;
		WaitingForAd = false;
	}

	// The climb starts again; the sunflowers and ads watched are kept
	public void Restart()
	{
		Score = 0;
		Seeds = 0;
		Petals = 0;
		Stars = 0;
	}

	// A level was finished
	public void ApplyBonus()
	{
		Score += LevelBonus;
	}
}
