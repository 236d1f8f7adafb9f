/*
 * Keeps a stack of menu objects in which only the top one is active. The first push through
 * PauseAndPushMenu or PushHighScoreMenu saves the time scale and sets it to zero; popping the last
 * menu restores it and unpauses. Cancel opens the main menu while running and steps back one menu
 * while paused. The ad menu hides itself while an ad plays, and the ad callback pops it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Advertisements;
using UnityEngine.EventSystems;

public class PauseMenu : MonoBehaviour 
{
	Stack< GameObject > menuStack = new Stack< GameObject >();

	public GameObject MainMenu;
	public GameObject HighScoreMenu;
	public GameObject EnterNameMenu;
	public GameObject AdMenu;

	bool paused = false;
	float paused_timescale;

	public static PauseMenu Instance;

	public bool adPending = false;

	public bool IsStackEmpty()
	{
		return menuStack.Count == 0;
	}

	// Use this for initialization
	void Start () 
	{
		// Instance is set in Start, so other scripts cannot use it during their Awake.
		if( Instance == null )
		{
			Instance = this;
		}
		else
		{
			throw new System.ApplicationException( "PauseMenu should be singleton");
		}	
	}
	
	// Update is called once per frame
	void Update () 
	{
		if( Input.GetButtonDown( "Cancel" ) )
		{
			if( !paused )
			{
				Pause();
			}
			else
			{
				PopMenu();
			}
		}
	}

	public bool Active()
	{
		return menuStack.Count > 0;
	}

	public void Pause()
	{
		PauseAndPushMenu( MainMenu );
	}
	
	public void DoAd()
	{		
		PauseAndPushMenu( AdMenu );
	}

	public void PlayAd()
	{
		if( Advertisement.isReady() )
		{
			// Stays true until the advertisement callback runs.
			adPending = true;
			ShowOptions options = new ShowOptions();
			options.resultCallback = AdvertisementCallback;

			Advertisement.Show( null, options );
			// The top menu is hidden rather than popped, so the game stays paused during the ad.
			menuStack.Peek().SetActive( false );
		}
		else
		{
			PopMenu();
		}
	}
	
	public void AdvertisementCallback( ShowResult result )
	{
		if( result == ShowResult.Finished )
		{
			// Only a finished ad grants two sunflowers, but skipped or failed views still count as
			// watched.
			GameState.Instance.Sunflowers += 2;
		}
		adPending = false;
		GameState.Instance.WaitingForAd = false;
		GameState.Instance.AdsWatched++;
		PopMenu();
	}

	public void PauseAndPushMenu( GameObject menu )
	{
		// Ignored while already paused, so a second call neither pushes a menu nor overwrites the
		// saved time scale.
		if( !paused )
		{
			paused = true;
			paused_timescale = Time.timeScale;
			Time.timeScale = 0f;
			PushMenu( menu );
		}
	}

	public void PushMenu( GameObject menu )
	{
		// Any open menu lets the device sleep again; emptying the stack restores the never-sleep
		// setting.
		Screen.sleepTimeout = SleepTimeout.SystemSetting;
		if( menuStack.Count > 0 )
		{
			menuStack.Peek().SetActive( false );
		}
		menu.SetActive( true );
		menuStack.Push( menu );
	}

	public void PopMenu()
	{
		if( menuStack.Count > 0 )
		{
			// Clearing the selection lets the newly shown menu pick its own selected control.
			EventSystem.current.SetSelectedGameObject( null );
			menuStack.Peek().SetActive( false );
			menuStack.Pop();
			if( menuStack.Count > 0 )
			{
				menuStack.Peek().SetActive( true );
			}
			else
			{
				Screen.sleepTimeout = SleepTimeout.NeverSleep;
				Time.timeScale = paused_timescale;
				paused = false;
			}
		}
	}

	public void PushHighScoreMenu()
	{
		paused = true;
		paused_timescale = Time.timeScale;
		Time.timeScale = 0f;
		PushMenu( HighScoreMenu );
		// Name entry is pushed on top of the table, so it shows first and popping it reveals the
		// scores.
		if( Highscores.Instance.IsHighScore( Highscores.Instance.NextHighScore ) )
		{
			PushMenu( EnterNameMenu );
		}
	}
}
