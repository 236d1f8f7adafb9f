// One test for each job of shared/JOBS.md, played through the scene the start program builds, then
// the rules those jobs rest on.
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// The engine's state is static
[assembly: CollectionBehavior( DisableTestParallelization = true )]

/// <summary>
/// Each test rebuilds the program through Start, then drives it with text commands sent to
/// Host.Command and checks the scene, the singletons, the console and saved data. Start clears the
/// engine and every singleton Instance, points PlayerPrefs at this instance's temp file and
/// redirects the console, then builds the scene and runs two frames. Next advances the game state
/// one step per call, and the one-line helpers read back UI text, object counts, the player's
/// height, Master's music clips and the skybox tint. The assembly attribute runs the tests one at a
/// time, since they share static engine state.
/// </summary>
public class GameTests
{
	/// <summary>
	/// xUnit makes a new instance for every test, so each test gets its own prefs file; a second
	/// Start in the same test reuses it, which is how a saved high score survives into the next
	/// run.
	/// </summary>
	string prefs = Path.GetTempFileName();
	/// <summary>
	/// Collects console output across every Start in a test, so messages are checked by searching
	/// this text.
	/// </summary>
	StringWriter output = new StringWriter();

	// A fresh start of the program, two frames in
	void Start( params string[] flags )
	{
		// Set before Build, so anything the new scene loads or saves goes to this test's file.
		PlayerPrefs.FilePath = prefs;
		System.Console.SetOut( output );
		Engine.Clear();
		// The singletons are static; clearing them keeps the previous test's objects from being
		// reached through Instance.
		Master.Instance = null;
		MusicManager.Instance = null;
		PauseMenu.Instance = null;
		GameState.Instance = null;
		Highscores.Instance = null;
		Host.Build( flags );
		// After these two frames the state is already RESTARTGAME, as FirstFrameStartsANewGame
		// checks.
		Do( "frames 2" );
	}

	/// <summary>
	/// Runs commands in order; in "frames N keys" the named keys are held for those N frames.
	/// </summary>
	static void Do( params string[] lines )
	{
		foreach( string line in lines )
		{
			Host.Command( line );
		}
	}

	// The cutscenes' end event
	static void Next( int times )
	{
		// From RESTARTGAME, seven steps reach POSTGAME: Level1, Level2, Level3, LEVEL4, the fall,
		// GameOver, then POSTGAME.
		for( int i = 0; i < times; ++i )
		{
			Do( "call Title NextGameState" );
		}
	}

	static string Text( string name ) => Host.Find( name ).GetComponent<Text>().text;
	/// <summary>
	/// GameObject.Find returns only active objects, so this also tells hidden menus from shown
	/// ones.
	/// </summary>
	static bool Active( string name ) => GameObject.Find( name ) != null;
	/// <summary>
	/// Spawned prefab copies carry the "(Clone)" suffix, so callers pass the full name.
	/// </summary>
	static int Count( string name ) => Engine.Scene.Count( g => g.name == name );
	static GameObject Player => Master.Instance.Player;
	static float Height => Player.transform.position.y;
	/// <summary>
	/// One entry per AudioSource on Master, in component order, so a crossfade shows the old and
	/// new clip together.
	/// </summary>
	static string[] Tracks => Master.Instance.gameObject.GetComponents<AudioSource>().Select( s => s.clip.name ).ToArray();
	static Color Tint => Host.Find( "Skybox" ).GetComponent<Renderer>().material.GetColor( "_Tint" );

	[Fact]
	public void FirstFrameStartsANewGame()
	{
		Start();
		Assert.Equal( Master.State.RESTARTGAME, Master.Instance.CurrentState );
		Assert.Equal( new[] { 1, 1, 1, 1 }, new[] { "Title(Clone)", "Sprink(Clone)", "Terrain(Clone)", "EndGameCollider(Clone)" }.Select( Count ) );
		// One cloud at each height; the highest, 950, is the height the sky tint is measured
		// against.
		Assert.Equal( new[] { 200f, 500f, 950f }, Engine.Scene.Where( g => g.name == "BigCloud(Clone)" ).Select( g => g.transform.position.y ) );
		Assert.Equal( 3, Count( "RobinDialog(Clone)" ) );
		Assert.Same( Player, Camera.main.GetComponent<CameraFollow>().FollowObject );
		// The Animator's text starts with its current state name, which is how these tests read
		// poses.
		Assert.StartsWith( "Animator FadeWhiteIdle", Host.Find( "Fader" ).GetComponent<Animator>().ToString() );
		Assert.Equal( "00000000", Text( "Score" ) );
		Assert.Equal( new[] { "Intro" }, Tracks );
		Assert.True( Master.Instance.GetComponent<AudioSource>().isPlaying );
	}

	[Fact]
	public void StatesPlayThroughLevelsFallGameOverAndHighScores()
	{
		Start();
		Next( 1 );
		Assert.Equal( 3, Engine.Scene.Count( g => g.name.StartsWith( "Level" ) ) );
		Assert.True( Active( "Level1(Clone)" ) );
		Next( 1 );
		Assert.True( Active( "Level2(Clone)" ) && !Active( "Level1(Clone)" ) );
		// Each level step adds 1000: Level2 shows 1000, and LEVEL4 after two more steps shows
		// 3000.
		Assert.Equal( "00001000", Text( "Score" ) );
		Next( 2 );
		Assert.Equal( Master.State.LEVEL4, Master.Instance.CurrentState );
		Assert.False( Active( "Level3(Clone)" ) );
		Assert.Equal( "00003000", Text( "Score" ) );

		// Ten frames in, the cheat lifts the player to the top before the fall step begins.
		Do( "frames 10", "frames 1 RightShift F5 F8" );
		Next( 1 );
		Assert.Equal( 0, Count( "BigCloud(Clone)" ) + Count( "RobinDialog(Clone)" ) + Count( "EndGameCollider(Clone)" ) );
		Assert.False( Player.GetComponent<Bounce>().enabled );
		Assert.Same( Camera.main.transform, Host.Find( "Scene5" ).transform.parent );
		TerrainColor terrain = Host.Find( "Terrain" ).GetComponent<TerrainColor>();
		Assert.True( terrain.Falling );
		// Over 300 frames the player lands at height 0, and the terrain finishes at Color1.
		Do( "frames 300" );
		Assert.Equal( 0f, Height );
		Assert.Equal( terrain.Color1, terrain.GetComponent<Renderer>().material.GetColor( "_Color" ) );

		// At GameOver the camera stops following the player and the player's collider is disabled.
		Next( 1 );
		Assert.Null( Camera.main.GetComponent<CameraFollow>().FollowObject );
		Assert.False( Player.GetComponent<Collider>().enabled );
		Assert.Equal( 1, Count( "GameOver(Clone)" ) );
		Next( 1 );
		Assert.Equal( Master.State.POSTGAME, Master.Instance.CurrentState );
		Assert.True( Active( "EnterNameMenu" ) );
	}

	[Fact]
	public void StatePastPostgameIsRefusedAndTheGameGoesOn()
	{
		Start();
		// The seven steps reach POSTGAME and the eighth asks for a state past it, which logs an
		// error and leaves the game running.
		Next( 8 );
		Assert.Contains( "Error: Unsupported game mode", output.ToString() );
		Do( "call Master NewGameClicked" );
		Assert.Equal( Master.State.RESTARTGAME, Master.Instance.CurrentState );
	}

	[Fact]
	public void NewGameStartsOverAndExitQuits()
	{
		Start();
		Next( 3 );
		Do( "call Master NewGameClicked" );
		Assert.Equal( Master.State.RESTARTGAME, Master.Instance.CurrentState );
		Assert.Equal( "00000000", Text( "Score" ) );
		Assert.Equal( 0, Count( "Level1(Clone)" ) );
		Do( "call Master ExitGameClicked" );
		Assert.True( Engine.Quit );
	}

	[Fact]
	public void PlayerBouncesCameraFollowsAndSkyFollowsThePeak()
	{
		Start();
		CameraFollow follow = Camera.main.GetComponent<CameraFollow>();
		// Records the height on each of 150 frames and checks that the camera sits at player plus
		// Offset after every one.
		float[] heights = Enumerable.Range( 0, 150 ).Select( i =>
		{
			Do( "frames 1" );
			Assert.Equal( Player.transform.position + follow.Offset, Camera.main.transform.position );
			return Height;
		} ).ToArray();
		Assert.Equal( 0f, heights.Min() );
		Assert.InRange( heights.Max(), 14f, 15f );
		SkyboxFade sky = Host.Find( "Skybox" ).GetComponent<SkyboxFade>();
		// The tint alpha is peak height over the top cloud's height, 15 / 950 ≈ 0.01579, compared
		// to five decimals; fog then blends between the two fog colours by that alpha.
		Assert.Equal( 15f / 950f, Tint.a, 5 );
		Assert.Equal( Color.Lerp( sky.FogColor0, sky.FogColor1, Tint.a ), RenderSettings.fogColor );
	}

	[Fact]
	public void RightShiftF5F8JumpsToTheTopOfTheLevel()
	{
		Start();
		Do( "frames 10", "frames 1 RightShift F5 F8", "frames 120" );
		Assert.InRange( Height, 200f, 215f );
		// With a peak of 215 the alpha becomes 215 / 950 ≈ 0.2263.
		Assert.Equal( 215f, Player.GetComponent<Bounce>().PeakHeight );
		Assert.Equal( 215f / 950f, Tint.a, 5 );
	}

	[Fact]
	public void RightShiftF1F12ErasesSavedDataOnlyAfterFiveSeconds()
	{
		Start();
		PlayerPrefs.SetString( "PlayerName", "Ann" );
		// Each 200-frame hold is broken by a frame without F12, so neither erases; one unbroken
		// 310-frame hold does, and the name falls back to "Player".
		Do( "frames 200 RightShift F1 F12", "frames 1 RightShift F1", "frames 200 RightShift F1 F12" );
		Assert.Equal( "Ann", Highscores.Instance.PlayerName() );
		Do( "frames 310 RightShift F1 F12" );
		Assert.Equal( "Player", Highscores.Instance.PlayerName() );
	}

	[Fact]
	public void EscapePausesOnceAndResumesAtTheOldTimeScale()
	{
		Start();
		// A scale other than 1 shows that resuming restores the earlier value, not a fixed one.
		Time.timeScale = 0.5f;
		Do( "frames 1 Escape" );
		float height = Height;
		// While paused, 30 frames leave the height unchanged, and DoAd does not open the ad menu
		// over the main menu.
		Do( "frames 30", "call PauseMenu DoAd" );
		Assert.Equal( 0f, Time.timeScale );
		Assert.Equal( height, Height );
		Assert.True( Active( "MainMenu" ) && !Active( "AdMenu" ) );
		Do( "frames 1 Escape" );
		Assert.Equal( 0.5f, Time.timeScale );
		Assert.False( Active( "MainMenu" ) );
	}

	[Fact]
	public void MobileAdGivesTwoSunflowers()
	{
		// Test mode on mobile logs a failed sign-in but still shows the mobile button, parented
		// under the main menu.
		Start( "--mobile", "--test-mode" );
		Assert.Contains( "Authenticate failed", output.ToString() );
		Assert.True( Active( "MobileMenuButton" ) );
		Assert.Same( Master.Instance.MainMenu.transform, Master.Instance.MobileMenu.transform.parent );
		Do( "call PauseMenu DoAd", "call PauseMenu PlayAd" );
		Assert.Equal( "2", Text( "Sun" ) );
		Assert.Equal( 1, GameState.Instance.AdsWatched );
		Assert.False( Active( "AdMenu" ) );
		Assert.Equal( 1f, Time.timeScale );
	}

	[Fact]
	public void AdNotReadyJustClosesAndASkippedAdGivesNoReward()
	{
		Start();
		// Without --mobile the ad is not ready, so PlayAd only closes the menu and no watch is
		// counted.
		Do( "call PauseMenu DoAd", "call PauseMenu PlayAd" );
		Assert.False( Active( "AdMenu" ) );
		Assert.Equal( 0, GameState.Instance.AdsWatched );
		// A skipped result still counts as a watch but gives no sunflowers, and time runs at 1
		// again.
		Do( "call PauseMenu DoAd", "call PauseMenu AdvertisementCallback Skipped" );
		Assert.False( Active( "AdMenu" ) );
		Assert.Equal( 1f, Time.timeScale );
		Assert.Equal( 1, GameState.Instance.AdsWatched );
		Assert.Equal( 0, GameState.Instance.Sunflowers );
	}

	[Fact]
	public void HighScoreIsNamedRankedAndKeptForTheNextRun()
	{
		Start();
		PlayerPrefs.SetString( "PlayerName", "Bea" );
		// Seven steps reach POSTGAME with score 3000, and the name field is prefilled with the
		// saved name.
		Next( 7 );
		Assert.Equal( "Bea", Host.Find( "NameField" ).GetComponent<InputField>().text );
		Do( "type NameField Ann", "call EnterNameMenu SetHighScore", "call PauseMenu PopMenu" );
		Transform row = Host.Find( "HighScoreMenu" ).transform.Find( "Row(Clone)/Panel" );
		Assert.Equal( new[] { "1.", "Ann", "3000" }, new[] { "Number", "Name", "Score" }.Select( c => row.Find( c ).GetComponent<Text>().text ) );
		// The second Start reads the same prefs file, so the table reloads with Ann at rank one.
		Start();
		Highscores.Instance.GetScoreInfo( 0, out string name, out int score );
		Assert.Equal( ( "Ann", 3000 ), ( name, score ) );
	}

	[Fact]
	public void TableInsertsInRankDropsTheTenthAndTakesOnlyScoresBeatingTheLowest()
	{
		Start();
		Highscores table = Highscores.Instance;
		// Even an empty table refuses a score of 0.
		Assert.False( table.IsHighScore( 0 ) );
		for( int i = 1; i <= 11; ++i )
		{
			// The first ten entries fill the table with 10 to 100; the eleventh, 55, goes in at
			// rank six and pushes 10 out.
			table.NextHighScore = i == 11 ? 55 : i * 10;
			table.AddHighScoreName( "P" + i );
		}
		Assert.Equal( new[] { 100, 90, 80, 70, 60, 55, 50, 40, 30, 20 }, Enumerable.Range( 0, 10 ).Select( i =>
		{
			table.GetScoreInfo( i, out string name, out int score );
			return score;
		} ) );
		table.GetScoreInfo( 5, out string added, out int _ );
		Assert.Equal( "P11", added );
		Assert.True( table.IsHighScore( 21 ) );
		// 20 only ties the lowest entry, so the menu opens the table directly instead of the name
		// entry.
		table.NextHighScore = 20;
		Do( "call PauseMenu PushHighScoreMenu" );
		Assert.True( Active( "HighScoreMenu" ) );
		Assert.False( Active( "EnterNameMenu" ) );
	}

	[Fact]
	public void HudFollowsTheGameState()
	{
		Start();
		GameState state = GameState.Instance;
		state.Score = 42;
		state.Seeds = 3;
		state.Petals = 4;
		state.Stars = 5;
		state.Sunflowers = 6;
		string[] labels = { "Score", "Seeds", "Petals", "Stars", "Sun" };
		Do( "frames 1" );
		Assert.Equal( new[] { "00000042", "3", "4", "5", "6" }, labels.Select( Text ) );
		// RESTARTGAME zeroes everything but Sunflowers, and only NewGameClicked clears those as
		// well.
		Do( "call Master SetState RESTARTGAME" );
		Assert.Equal( new[] { "00000000", "0", "0", "0", "6" }, labels.Select( Text ) );
		Do( "call Master NewGameClicked" );
		Assert.Equal( "0", Text( "Sun" ) );
	}

	[Fact]
	public void CutscenesStartTracksAndTheOldOneFadesOnItsOwnSource()
	{
		Start();
		Next( 1 );
		AudioSource[] sources = Master.Instance.gameObject.GetComponents<AudioSource>();
		Assert.Equal( new[] { "Intro", "Level1" }, Tracks );
		// The new track starts at 0.5 while the old one's volume is already falling.
		Assert.True( sources[ 0 ].volume < 0.5f && sources[ 1 ].volume == 0.5f );
		Do( "frames 60" );
		Assert.Equal( new[] { "Level1" }, Tracks );
		Do( "frames 1 Escape", "frames 1" );
		// Pausing sets the playing source's pitch to 0.
		Assert.Equal( 0f, sources[ 1 ].pitch );
		Do( "frames 1 Escape" );
		// Five steps from Level1 reach GameOver, whose clip replaces Level1 and leaves the old
		// source stopped.
		Next( 5 );
		Assert.Equal( new[] { "GameOver" }, Tracks );
		Assert.False( sources[ 1 ].isPlaying );
	}

	[Fact]
	public void NoneOnlyFadesOutAndANewTrackCutsARunningFade()
	{
		Start();
		Do( "call Title Trigger LEVEL2", "call Title Trigger LEVEL3" );
		Assert.Equal( new[] { "Level2", "Level3" }, Tracks );
		// NONE cuts Level2's unfinished fade and fades Level3 without starting a new clip; 70
		// frames later no track is left.
		Do( "call Title Trigger NONE" );
		Assert.Equal( new[] { "Level3" }, Tracks );
		Assert.True( Master.Instance.GetComponent<AudioSource>().volume < 0.5f );
		Do( "frames 70" );
		Assert.Empty( Tracks );
	}

	[Fact]
	public void CaptureSavesEachFrameAsAPlaceholderImage()
	{
		// Capture writes into a capture folder under the working directory, so the test moves to a
		// temp folder and moves back afterwards.
		string folder = Directory.CreateTempSubdirectory().FullName, old = Directory.GetCurrentDirectory();
		Directory.SetCurrentDirectory( folder );
		Start( "--capture" );
		Do( "frames 1" );
		Directory.SetCurrentDirectory( old );
		Assert.Equal( 60, Application.targetFrameRate );
		// Three frames ran, two in Start and one here, giving frame0000 to frame0002.
		Assert.Equal( new[] { "frame0000.png", "frame0001.png", "frame0002.png" }, Directory.GetFiles( folder + "/capture" ).Select( Path.GetFileName ).OrderBy( f => f ) );
	}

	[Fact]
	public void LevelsSpreadEvenlyOrAtRandomHeights()
	{
		float[] Spread( params string[] flags )
		{
			Start( flags );
			Next( 1 );
			return Engine.Scene.First( g => g.name == "Level2(Clone)" ).transform.Cast<Transform>().Select( t => t.localPosition.y ).ToArray();
		}
		// Evenly spread children sit at each quarter of 0 to 300; the random runs must differ from
		// each other yet stay within that range.
		Assert.Equal( new[] { 75f, 150f, 225f }, Spread() );
		float[] first = Spread( "--random-levels" ), second = Spread( "--random-levels" );
		Assert.NotEqual( first, second );
		Assert.All( first.Concat( second ), y => Assert.InRange( y, 0f, 300f ) );
	}

	[Fact]
	public void TerrainHeightsComeFromNoiseClampedToZeroToOne()
	{
		Start();
		TerrainData data = Host.Find( "Terrain" ).GetComponent<Terrain>().terrainData;
		float[] Heights()
		{
			Do( "call Terrain Generate" );
			// Samples the whole 33 by 33 grid, 1089 points, after a fresh Generate.
			return Enumerable.Range( 0, 33 * 33 ).Select( i => data.GetHeight( i % 33, i / 33 ) ).ToArray();
		}
		Assert.All( Heights(), h => Assert.InRange( h, 0.05f, 0.95f ) );
		// More than 500 distinct values among the 1089 samples show the heights vary across the
		// grid.
		Assert.True( Heights().Distinct().Count() > 500 );
		RandomTerrain noise = Host.Find( "Terrain" ).GetComponent<RandomTerrain>();
		noise.Offset = 1f;
		noise.HeightScale = 4f;
		// An offset of 1 and a scale of 4 push every value above 1, so every height is clamped to
		// 1.
		Assert.All( Heights(), h => Assert.Equal( 1f, h ) );
	}

	[Fact]
	public void RobinsPoseCloudsStartApartSparklesGoAndTheNameEntryTakesFocus()
	{
		Start();
		string Poses() => string.Join( ",", Engine.Scene.Where( g => g.name == "RobinDialog(Clone)" ).Select( g => g.GetComponent<Animator>() ) );
		string poses = Poses();
		Do( "frames 1" );
		// The dialogs' Animator states change within one frame, so each gets a pose.
		Assert.NotEqual( poses, Poses() );
		Assert.True( Engine.Scene.Where( g => g.name == "Puff" ).Select( g => g.GetComponent<Animator>().ToString() ).Distinct().Count() > 1 );
		Assert.Equal( 1, Count( "Sparkle" ) );
		Do( "frames 120" );
		Assert.Equal( 0, Count( "Sparkle" ) );
		// 1 beats the empty table, so the name entry opens and takes focus.
		Highscores.Instance.NextHighScore = 1;
		Do( "call PauseMenu PushHighScoreMenu" );
		Assert.Same( Host.Find( "NameField" ), EventSystem.current.currentSelectedGameObject );
	}
}
