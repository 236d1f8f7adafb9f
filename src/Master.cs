/*
 * Runs the game as a single state machine. Awake registers the one instance and finds the fader,
 * Start loads every prefab from Resources and stacks the level start heights, and the first Update
 * moves the default NONE state into NEWGAME. SetState is the only place objects are built or torn
 * down: each state destroys the previous cutscene, then spawns or toggles the player, terrain,
 * levels, cloud platforms and dialogs it needs. Levels are created once per run at LEVEL1, and
 * later states only switch which one is active, so LEVEL1 must come before LEVEL2 through
 * CUTSCENE5.
 */
using UnityEngine;
using System.Collections.Generic;

public class Master : MonoBehaviour
{
	/// <summary>
	/// Order matters because SetNextGameState finds the next state by adding one to the current
	/// value, so LEVEL1 leads to LEVEL2 and so on. AUTO asks for that step and is never a state
	/// itself, and SetState throws for both NONE and AUTO.
	/// </summary>
	public enum State
	{
		NONE,
		NEWGAME,
		RESTARTGAME,
		LEVEL1,
		LEVEL2,
		LEVEL3,
		LEVEL4,
		CUTSCENE5,
		GAMEOVER,
		POSTGAME,

		AUTO = -1
	}
	
	private const int NUM_LEVELS = 3;

	public static Master Instance;
	public Master.State CurrentState;
	public bool RandomLevels;	// True for random terrain generation
	public bool Capture;		// True to record the display
	private int frameCount = 0;
	/// <summary>
	/// Vertical span of each level band, stacked from y = 0; it needs at least NUM_LEVELS entries.
	/// </summary>
	public float[] LevelHeight = new float[ NUM_LEVELS ] { 200f, 300f, 450f };
	/// <summary>
	/// Offset from each cloud platform at which its dialog character is placed.
	/// </summary>
	public Vector3 RobinOffset = new Vector3( 4f, 0.35f, 0f );

	public bool TestMode;
	public bool Mobile;
	public GameObject MobileMenuButton;
	public GameObject MobileMenu;
	public GameObject RegularMenu;
	public GameObject MainMenu;

	GameObject playerPrefab;
	GameObject terrainPrefab;
	GameObject levelPlatformPrefab;
	GameObject endGamePrefab;
	GameObject robinDialogPrefab;
	GameObject titlePrefab;
	GameObject cutscene1;
	GameObject cutscene2;
	GameObject cutscene3;
	GameObject cutscene4;
	GameObject cutscene5;
	GameObject gameoverScene;
	List<GameObject> levelPrefabs = new List<GameObject>( NUM_LEVELS );

	// Current instances
	GameObject sprink;
	List<GameObject> levels = new List<GameObject>( NUM_LEVELS );
	GameObject terrain;
	List<GameObject> levelPlatforms = new List<GameObject>( NUM_LEVELS );
	List<GameObject> robinDialog = new List<GameObject>( NUM_LEVELS );
	/// <summary>
	/// Holds NUM_LEVELS + 1 heights: the bottom of each level plus the top of the last one, where
	/// the final platform sits.
	/// </summary>
	List<Vector3> levelStartPosition = new List<Vector3>( NUM_LEVELS + 1);
	public Animator      fader;
	GameObject title = null;
	GameObject cutscene = null;
	GameObject endGame = null;
	Vector3 initCamPos;
	/// <summary>
	/// Seconds the score-reset key combination has been held down without a break.
	/// </summary>
	float scoreResetTimer = 0f;

	/// <summary>
	/// True for NONE, RESTARTGAME, LEVEL1 to LEVEL4 and CUTSCENE5.
	/// </summary>
	public bool IsInGameState()
	{
		return	(this.CurrentState !=  Master.State.NEWGAME) 
				&& (this.CurrentState != Master.State.GAMEOVER) 
				&& (this.CurrentState != Master.State.POSTGAME);
	}

	public GameObject Player
	{
		get { return  sprink; }
	}

	public GameObject Level
	{
		get
		{
			// Only LEVEL1 to LEVEL3 map to a level; LEVEL4 and every other state return null.
			switch( CurrentState )
			{
			case Master.State.LEVEL1:
				return levels[ 0 ];
			case Master.State.LEVEL2:
				return levels[ 1 ];
			case Master.State.LEVEL3:
				return levels[ 2 ];
			default:
				return null;
			}
		}
	}

	public GameObject Terrain
	{
		get { return terrain; }
	}

	public GameObject Cutscene
	{
		get { return cutscene; }
	}
	
	public List<Vector3> LevelStartPosition
	{
		get { return levelStartPosition; }
	}

	void Awake()
	{
		if( Instance == null )
		{
			Instance = this;
		}
		else
		{
			// A second instance throws, so only one Master may exist in the scene.
			throw new System.ApplicationException( "Duplicate master class" );
		}
		
		if( Capture )
		{
			// Works with the one-screenshot-per-frame capture in Update.
			Application.targetFrameRate = 60 ;
		}
		// The fader is found by object name, so an object called Fader with an Animator must exist
		// when Awake runs.
		this.fader = GameObject.Find( "Fader" ).GetComponent<Animator>();
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}

	void Start()
	{
		if( Mobile )
		{
			UnityEngine.Advertisements.Advertisement.Initialize( "YOUR_GAME_ID", this.TestMode );
			MobileMenuButton.SetActive( true );
			// The chosen menu variant is moved under MainMenu and shown; the other variant is left
			// as it was.
			MobileMenu.transform.SetParent( MainMenu.transform );
			MobileMenu.SetActive( true );
			// The sign-in result is only logged, and nothing else here depends on it.
			Social.localUser.Authenticate (
				(bool success) => {
					if (success) {
						Debug.Log("Authenticate successful");
					} else {
						Debug.Log("Authenticate failed");
					}
					}
			);
		}
		else
		{
			RegularMenu.transform.SetParent( MainMenu.transform );
			RegularMenu.SetActive( true );
		}

		playerPrefab = Resources.Load("Characters/Sprink") as GameObject;

		for( int i = 0; i < NUM_LEVELS; ++i )
		{
			GameObject lvl = Resources.Load("Levels/Level" + (i+1)) as GameObject;
			// PlayHeight is written on the loaded prefab, before LEVEL1 instantiates its copies.
			lvl.GetComponent<Level>().PlayHeight = LevelHeight[i];
			levelPrefabs.Add( lvl );
		}

		Vector3 pos = Vector3.zero;
		// Running sum of the heights. With 200, 300 and 450 the level starts are y = 0, 200 and
		// 500, and the final entry is 950.
		for( int i = 0; i < NUM_LEVELS; ++i )
		{
			levelStartPosition.Add( pos );
			pos += Vector3.up * LevelHeight[ i ];
		}
		levelStartPosition.Add( pos );

		terrainPrefab = Resources.Load( "Prefabs/Terrain" ) as GameObject;
		levelPlatformPrefab = Resources.Load( "Prefabs/BigCloud" ) as GameObject;
		endGamePrefab = Resources.Load( "Prefabs/EndGameCollider" ) as GameObject;
		robinDialogPrefab = Resources.Load( "Characters/RobinDialog" ) as GameObject;
		titlePrefab = Resources.Load( "Cutscenes/Title" ) as GameObject;
		cutscene1 = Resources.Load( "Cutscenes/Scene1" ) as GameObject;
		cutscene2 = Resources.Load( "Cutscenes/Scene2" ) as GameObject;
		cutscene3 = Resources.Load( "Cutscenes/Scene3" ) as GameObject;
		cutscene4 = Resources.Load( "Cutscenes/Scene4" ) as GameObject;
		cutscene5 = Resources.Load( "Cutscenes/Scene5" ) as GameObject;
		gameoverScene = Resources.Load( "Cutscenes/GameOver" ) as GameObject;

		// The camera position saved here is restored on every restart.
		initCamPos = Camera.main.transform.position;
	}

	void Update()
	{
		// Start has already run by the first Update, so the prefabs NEWGAME needs are loaded
		// before the game begins.
		if( CurrentState == Master.State.NONE )
		{
			SetState( Master.State.NEWGAME );
		}

		if( Capture )
		{
			// Saves one numbered image per frame; for example, frame 7 becomes
			// capture/frame0007.png.
			Application.CaptureScreenshot( "capture/frame" + frameCount.ToString( "D4" ) + ".png" );
			frameCount++;
		}

		// Test keys to move around
		if( Input.GetKey( KeyCode.RightShift ) )
		{
			if( (Input.GetKey( KeyCode.F5 ) && Input.GetKeyDown( KeyCode.F8))
			||	(Input.GetKeyDown( KeyCode.F5 ) && Input.GetKey( KeyCode.F8)) )
			{
				// Scans from the highest level down and moves the player to the next start above.
				// A player at y 250 fails the check against 500, passes the check against 200, and
				// is placed at y 501. A player at or below y 0 is not moved.
				for( int i = (NUM_LEVELS-1); i >= 0; --i )
				{
					Vector3 playerPos = sprink.transform.position;
					if( playerPos.y > levelStartPosition[ i ].y )
					{
						sprink.transform.position = levelStartPosition[ i + 1] + Vector3.up;
						break;
					}
				}
			}

			if( Input.GetKey( KeyCode.F1 ) && Input.GetKey( KeyCode.F12 ))
			{
				scoreResetTimer += Time.deltaTime;
				// Once the keys have been held for more than five seconds, every PlayerPrefs
				// entry, including the saved player name, is deleted, and this repeats on each
				// further frame the keys stay down.
				if( scoreResetTimer > 5f )
				{
					PlayerPrefs.DeleteAll();
				}
			}
			else
			{
				scoreResetTimer = 0f;
			}
		}
	}

	public void SetState( Master.State state ) 
	{
		// Every transition first removes the current cutscene; states that need one create a new
		// instance below.
		Destroy( cutscene );
		cutscene = null;
		CurrentState = state;
		switch( state )
		{
		case Master.State.NEWGAME:
			Destroy( title);
			title = Instantiate( titlePrefab ) as  GameObject;
			GameState.Instance.Reset();
			// NEWGAME falls straight through to a restart, so CurrentState ends as RESTARTGAME.
			SetState( Master.State.RESTARTGAME );
			break;
		case Master.State.RESTARTGAME:
			MusicManager.Instance.Reset();
			GameState.Instance.Restart();
			// Everything from the previous run is destroyed before new copies are made, so
			// repeated restarts do not pile up objects.
			foreach( GameObject lvl in levels )
			{
				Destroy( lvl );
			}
			levels.Clear();
			Destroy( endGame );
			Destroy( terrain );
			Destroy( sprink );

			sprink = Instantiate( playerPrefab ) as GameObject;

			foreach( GameObject platform in levelPlatforms )
			{
				Destroy( platform );
			}
			levelPlatforms.Clear();

			foreach( GameObject d in robinDialog )
			{
				Destroy( d );
			}
			robinDialog.Clear();
			fader.Play("FadeWhiteIdle");
			for( int i = 0; i < NUM_LEVELS; ++i )
			{
				// Each platform sits at the top of a level; with the default heights they are at y
				// = 200, 500 and 950.
				Vector3 platformPosition = levelStartPosition[ i + 1 ];
				GameObject platform = Instantiate( levelPlatformPrefab, platformPosition, Quaternion.identity ) as GameObject;
				foreach( Transform child in platform.transform )
				{
					// Children of the platform above level i+1 are tagged SetScene followed by
					// i+2, giving SetScene2 to SetScene4.
					child.tag = "SetScene" + (i+2).ToString();
				}

				levelPlatforms.Add( platform );
				robinDialog.Add( Instantiate( robinDialogPrefab, platformPosition + RobinOffset, robinDialogPrefab.transform.rotation ) as GameObject );
			}
			endGame = Instantiate( endGamePrefab ) as GameObject;
			terrain = Instantiate( terrainPrefab ) as GameObject;
			// The camera follows the new player and returns to where it started.
			Camera.main.GetComponent<CameraFollow>().FollowObject = sprink;
			Camera.main.transform.position = initCamPos;
			break;
		case Master.State.LEVEL1:
			cutscene = Instantiate( cutscene1 ) as GameObject;
			// All levels are built at their start heights, rebuilt and hidden, and then only the
			// first is shown. The later states only toggle these instances.
			for( int i = 0; i < NUM_LEVELS; ++i )
			{
				GameObject level = Instantiate( levelPrefabs[ i ], levelStartPosition[ i ], Quaternion.identity ) as GameObject;
				level.GetComponent<Level>().Rebuild();
				level.SetActive( false );
				levels.Add( level );
			}
			levels[ 0 ].SetActive( true );
			fader.Play("FadeFromWhite");
			break;

		case Master.State.LEVEL2:
			GameState.Instance.ApplyBonus();
			cutscene = Instantiate( cutscene2 ) as GameObject;
			// This needs the list that LEVEL1 filled; without it the index fails.
			levels[ 0 ].SetActive( false );
			levels[ 1 ].SetActive( true );
			break;
		case Master.State.LEVEL3:
			GameState.Instance.ApplyBonus();
			cutscene = Instantiate( cutscene3 ) as GameObject;
			levels[ 1 ].SetActive( false );
			levels[ 2 ].SetActive( true );
			break;

		case Master.State.LEVEL4:
			GameState.Instance.ApplyBonus();
			cutscene = Instantiate( cutscene4 ) as GameObject;
			// Once the last level is hidden, no level is active.
			levels[ 2 ].SetActive( false );
			break;

		case Master.State.CUTSCENE5:
			levels[ 0 ].SetActive( false );
			levels[ 1 ].SetActive( false );
			levels[ 2 ].SetActive( false );
			foreach( GameObject platform in levelPlatforms )
			{
				Destroy( platform );
			}
			levelPlatforms.Clear();

			foreach( GameObject d in robinDialog )
			{
				Destroy( d );
			}
			robinDialog.Clear();
			Destroy( endGame );
			endGame = null;
			cutscene = Instantiate( cutscene5 ) as GameObject;
			// Parented to the camera with its local placement kept, so it moves with the view.
			cutscene.transform.SetParent( Camera.main.transform, false );
			// Player movement switches from bouncing to falling, and the terrain is put into its
			// falling mode.
			Bounce bounce = sprink.GetComponent<Bounce>();
			bounce.enabled = false;
			Fall fall = sprink.GetComponent<Fall>();
			fall.Init();
			fall.enabled = true;
			TerrainColor terrainColor = terrain.GetComponent<TerrainColor>();
			terrainColor.Falling = true;
			break;
		case Master.State.GAMEOVER:
			MusicManager.Instance.Reset();
			// The camera stops following and the player's collider is disabled before the
			// game-over scene is attached to the camera.
			Camera.main.GetComponent<CameraFollow>().FollowObject = null;
			sprink.GetComponent<Collider>().enabled = false;
			cutscene = Instantiate( gameoverScene ) as GameObject;
			cutscene.transform.SetParent( Camera.main.transform );
			break;
		case Master.State.POSTGAME:
			// The score is handed to the high score table before the menu checks whether it
			// qualifies for name entry.
			Highscores.Instance.NextHighScore = GameState.Instance.Score;
			PauseMenu.Instance.PushHighScoreMenu();
			break;
		default:
			// NONE, AUTO and any unlisted value end up here.
			throw new System.ApplicationException( "Unsupported game mode" );
		}
	}

	public void NewGameClicked()
	{
		SetState( Master.State.NEWGAME );
	}
	
	public void ExitGameClicked()
	{
		Application.Quit();
	}
}
