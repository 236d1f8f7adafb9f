// The start program: does the engine's part for the game's scripts. It builds the scene and the
// prefabs in code, with blank placeholders for art and sound, and runs frames from typed commands.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Host
{
	/// <summary>
	/// Runs until a command sets Engine.Quit, as Application.Quit does, or standard input ends; no
	/// frame runs until a command asks for one.
	/// </summary>
	public static void Main( string[] args )
	{
		Build( args );
		string line;
		while( !Engine.Quit && ( line = Console.ReadLine() ) != null )
		{
			Command( line );
		}
	}

	/// <summary>
	/// The parent is set with worldPositionStays false, so the child keeps a local position of zero
	/// under it; with active false the object starts switched off.
	/// </summary>
	static GameObject New( string name, GameObject parent = null, bool active = true )
	{
		GameObject go = new GameObject( name );
		if( parent )
		{
			go.transform.SetParent( parent.transform, false );
		}
		go.SetActive( active );
		return go;
	}

	/// <summary>
	/// A HUD label: the Text goes on before the script T, so it is already there when T is added.
	/// </summary>
	static void Label<T>( string name ) where T : Component, new()
	{
		GameObject go = New( name );
		go.AddComponent<Text>();
		go.AddComponent<T>();
	}

	// The scene, with the flags --mobile, --test-mode, --capture and --random-levels
	public static void Build( params string[] args )
	{
		GameObject camera = New( "MainCamera" );
		camera.tag = "MainCamera";
		// The same as CameraFollow's default Offset, as if it followed an object at the origin.
		camera.transform.position = new Vector3( 0f, 5f, -20f );
		camera.AddComponent<Camera>();
		camera.AddComponent<CameraFollow>();
		New( "Fader" ).AddComponent<Animator>();

		GameObject master = New( "Master" );
		Master m = master.AddComponent<Master>();
		// Each flag is set only when that exact word is one of the arguments, in any order.
		m.Mobile = args.Contains( "--mobile" );
		m.TestMode = args.Contains( "--test-mode" );
		m.Capture = args.Contains( "--capture" );
		m.RandomLevels = args.Contains( "--random-levels" );
		MusicManager music = master.AddComponent<MusicManager>();
		// Every public AudioClip field gets a blank clip named after the field, so the name of the
		// playing track shows in an AudioSource's printed state.
		foreach( FieldInfo f in typeof( MusicManager ).GetFields().Where( f => f.FieldType == typeof( AudioClip ) ) )
		{
			f.SetValue( music, new AudioClip { name = f.Name } );
		}
		master.AddComponent<GameState>();
		master.AddComponent<Highscores>();

		GameObject sky = New( "Skybox" );
		sky.AddComponent<Renderer>().material.SetColor( "_Tint", new Color( 0.5f, 0.7f, 1f, 0f ) );
		SkyboxFade fade = sky.AddComponent<SkyboxFade>();
		fade.LightComponent = New( "Light" ).AddComponent<Light>();
		fade.MaxHeight = 950f;
		fade.LightColor0 = new Color( 1f, 1f, 0.9f );
		fade.LightColor1 = new Color( 1f, 0.6f, 0.4f );
		fade.FogColor0 = new Color( 0.7f, 0.8f, 0.9f );
		fade.FogColor1 = new Color( 0.2f, 0.2f, 0.4f );
		New( "EventSystem" ).AddComponent<EventSystem>();

		GameObject pause = New( "PauseMenu" );
		PauseMenu menu = pause.AddComponent<PauseMenu>();
		// The menus start inactive under PauseMenu; MainMenu is one object shared by the PauseMenu
		// and Master.
		menu.MainMenu = m.MainMenu = New( "MainMenu", pause, false );
		m.RegularMenu = New( "RegularMenu", pause, false );
		m.MobileMenu = New( "MobileMenu", pause, false );
		m.MobileMenuButton = New( "MobileMenuButton", null, false );
		menu.HighScoreMenu = New( "HighScoreMenu", pause, false );
		// Row is the high-score row prototype: its Panel holds Number, Name and Score texts, and
		// Prefab with a null path takes it out of the scene without making it loadable, so it is
		// reached only through RowPrototype.
		GameObject row = New( "Row" );
		GameObject panel = New( "Panel", row );
		foreach( string column in new[] { "Number", "Name", "Score" } )
		{
			New( column, panel ).AddComponent<Text>();
		}
		Engine.Prefab( null, row );
		menu.HighScoreMenu.AddComponent<PopulateHighScores>().RowPrototype = row;
		menu.EnterNameMenu = New( "EnterNameMenu", pause, false );
		InputField field = New( "NameField", menu.EnterNameMenu ).AddComponent<InputField>();
		menu.EnterNameMenu.AddComponent<SetHighScoreName>().input = field;
		menu.EnterNameMenu.AddComponent<SetSelectedOnActivate>().Target = field;
		menu.AdMenu = New( "AdMenu", pause, false );

		Label<Text_Score>( "Score" );
		Label<Text_Seeds>( "Seeds" );
		Label<Text_Petals>( "Petals" );
		Label<Text_Stars>( "Stars" );
		Label<Text_Sun>( "Sun" );

		// Prefabs, under the paths Master loads them from
		GameObject sprink = New( "Sprink" );
		sprink.AddComponent<Bounce>();
		sprink.AddComponent<Fall>().enabled = false;
		sprink.AddComponent<Collider>();
		Engine.Prefab( "Characters/Sprink", sprink );
		// Each level holds three children; without RandomLevels, Level.Rebuild spaces them evenly,
		// so a PlayHeight of 100 puts Seed, Cloud and Star at 25, 50 and 75.
		for( int i = 1; i <= 3; ++i )
		{
			GameObject level = New( "Level" + i );
			level.AddComponent<Level>();
			New( "Seed", level ).AddComponent<PickupSeed>();
			New( "Cloud", level );
			New( "Star", level );
			Engine.Prefab( "Levels/Level" + i, level );
		}
		GameObject terrain = New( "Terrain" );
		terrain.AddComponent<Terrain>().terrainData = new TerrainData { heightmapWidth = 33, heightmapHeight = 33 };
		RandomTerrain noise = terrain.AddComponent<RandomTerrain>();
		noise.TileSize = 4f;
		noise.HeightScale = 0.5f;
		noise.TileSize2 = 16f;
		noise.HeightScale2 = 0.2f;
		// TerrainColor reads the Renderer with GetComponent in each Update, and no Update runs on
		// a prefab, so adding the Renderer after it is enough.
		terrain.AddComponent<TerrainColor>();
		terrain.AddComponent<Renderer>();
		Engine.Prefab( "Prefabs/Terrain", terrain );
		GameObject cloud = New( "BigCloud" );
		GameObject puff = New( "Puff", cloud );
		puff.AddComponent<Animator>();
		puff.AddComponent<RandomAnimTime>().StateName = "Drift";
		New( "Edge", cloud );
		Engine.Prefab( "Prefabs/BigCloud", cloud );
		GameObject end = New( "EndGameCollider" );
		end.AddComponent<Collider>();
		Engine.Prefab( "Prefabs/EndGameCollider", end );
		GameObject robin = New( "RobinDialog" );
		robin.AddComponent<Animator>();
		robin.AddComponent<RobinPoseSwitcher>();
		Engine.Prefab( "Characters/RobinDialog", robin );
		string[] cutscenes = { "Title", "Scene1", "Scene2", "Scene3", "Scene4", "Scene5", "GameOver" };
		for( int i = 0; i < cutscenes.Length; ++i )
		{
			// Each starts its track, in MusicState order; SetNextGameState is its end event
			GameObject cutscene = New( cutscenes[ i ] );
			// The cast ties the index to the enum, so this list must keep MusicState's order, with
			// Title as value 0; reordering it gives cutscenes other tracks.
			cutscene.AddComponent<MusicTrigger>().OnStart = (MusicManager.MusicState)i;
			cutscene.AddComponent<SetNextGameState>();
			if( i == 0 )
			{
				GameObject sparkle = New( "Sparkle", cutscene );
				sparkle.AddComponent<ParticleSystem>().duration = 2f;
				sparkle.AddComponent<ParticleSystemAutoDestroy>();
			}
			Engine.Prefab( "Cutscenes/" + cutscenes[ i ], cutscene );
		}
	}

	/// <summary>
	/// Tries the exact name, then the name Instantiate gives a copy, so "Sprink" also finds
	/// "Sprink(Clone)"; prefabs are out of the scene and never found, and a miss throws, which
	/// Command prints.
	/// </summary>
	public static GameObject Find( string name ) => GameObject.Find( name ) ?? GameObject.Find( name + "(Clone)" ) ?? throw new ArgumentException( "no active object " + name );

	public static void Command( string line )
	{
		// Split on single spaces with empty words dropped, so a blank line does nothing.
		string[] w = line.Split( ' ', StringSplitOptions.RemoveEmptyEntries );
		if( w.Length == 0 )
		{
			return;
		}
		try
		{
			switch( w[ 0 ] )
			{
			case "frames":
				// The keys are held for all the frames and go down on the first
				Engine.Hold( w.Skip( 2 ).Select( k => Enum.Parse<KeyCode>( k ) ).ToArray() );
				// Stops early when a frame sets Engine.Quit.
				for( int i = int.Parse( w[ 1 ] ); i > 0 && !Engine.Quit; --i )
				{
					Engine.Step();
				}
				Engine.Hold();
				break;
			case "call":
				// What a button or an animation event does
				Component target = Find( w[ 1 ] ).GetComponents<Component>().First( c => c.GetType().GetMethod( w[ 2 ] ) != null );
				MethodInfo method = target.GetType().GetMethod( w[ 2 ] );
				method.Invoke( target, method.GetParameters().Select( p => w.Length < 4 ? Type.Missing : p.ParameterType.IsEnum ? Enum.Parse( p.ParameterType, w[ 3 ] ) : Convert.ChangeType( w[ 3 ], p.ParameterType, CultureInfo.InvariantCulture ) ).ToArray() );
				break;
			case "type":
				// The words after the object name are joined with single spaces, so runs of spaces
				// collapse to one.
				Find( w[ 1 ] ).GetComponent<InputField>().text = string.Join( " ", w.Skip( 2 ) );
				break;
			case "show":
				foreach( GameObject go in Engine.Scene.Where( g => !g.transform.parent ).ToList() )
				{
					Show( go, "" );
				}
				Console.WriteLine( "Fog " + RenderSettings.fogColor );
				break;
			case "print":
				foreach( Component c in Find( w[ 1 ] ).GetComponents<Component>() )
				{
					// Only the first member of that name on each component is read; components
					// without it print nothing, and so does a member that is neither field nor
					// property.
					MemberInfo member = c.GetType().GetMember( w[ 2 ] ).FirstOrDefault();
					if( member is FieldInfo field )
					{
						Console.WriteLine( field.GetValue( c ) );
					}
					if( member is PropertyInfo property )
					{
						Console.WriteLine( property.GetValue( c ) );
					}
				}
				break;
			default:
				Console.WriteLine( "Commands: frames N [KEY...], call OBJECT METHOD [ARG], type OBJECT TEXT, show, print OBJECT MEMBER" );
				break;
			}
		}
		catch( Exception e )
		{
			// Reflection wraps what the called method throws in a TargetInvocationException, so
			// the inner message is the one printed.
			Console.WriteLine( "Error: " + ( e.InnerException ?? e ).Message );
		}
		// A call or a type is followed by one frame so its effect is seen, even when the command
		// failed.
		if( w[ 0 ] == "call" || w[ 0 ] == "type" )
		{
			Engine.Step();
		}
	}

	// Each active object under its parent, with its position and what its engine components show
	static void Show( GameObject go, string indent )
	{
		// An inactive object is skipped with everything under it.
		if( go.activeSelf )
		{
			// Gives the name, the world position and each engine component's printed state, with
			// scripts and Transform left out.
			Console.WriteLine( indent + go.name + " " + go.transform.position + string.Concat( go.GetComponents<Component>().Where( c => !( c is MonoBehaviour || c is Transform ) ).Select( c => ", " + c ) ) );
			foreach( Transform child in go.transform )
			{
				Show( child.gameObject, indent + "  " );
			}
		}
	}
}
