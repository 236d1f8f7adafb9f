// Stand-in for the Unity engine, written here so the game's scripts can run without it: the
// engine's components, the UI and event system, and the ad service, which shows no real ad.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public static Camera main => Engine.Scene.Where( g => g.tag == "MainCamera" && g.activeInHierarchy ).Select( g => g.GetComponent<Camera>() ).FirstOrDefault();
	}

	public class Collider : Behaviour
	{
	}

	public class Light : Behaviour
	{
		public Color color;

		public override string ToString() => base.ToString() + " " + color;
	}

	/// <summary>
	/// Keeps the state it was told to play and its parameters; nothing is animated.
	/// </summary>
	public class Animator : Behaviour
	{
		string state = "";
		float normalizedTime;
		Dictionary<string, float> floats = new Dictionary<string, float>();

		public void Play( string stateName, int layer = -1, float normalizedTime = 0f )
		{
			state = stateName;
			this.normalizedTime = normalizedTime;
		}

		public void SetFloat( string name, float value ) => floats[ name ] = value;

		internal override Component Copy()
		{
			Animator copy = (Animator)base.Copy();
			copy.floats = new Dictionary<string, float>( floats );
			return copy;
		}

		public override string ToString() => base.ToString() + " " + state + " at " + normalizedTime.ToString( "F2" ) + string.Concat( floats.Select( p => " " + p.Key + "=" + p.Value.ToString( "F3" ) ) );
	}

	public class AudioClip : Object
	{
		public int frequency = 44100;
	}

	// The sound device's stand-in: it keeps what it was told and plays nothing
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop, isPlaying;
		public float volume = 1f, pitch = 1f;
		public int timeSamples;

		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;

		public override string ToString() => base.ToString() + " " + clip?.name + " volume " + volume.ToString( "F2" ) + " pitch " + pitch.ToString( "F2" ) + ( isPlaying ? " playing" : " stopped" );
	}

	/// <summary>
	/// Alive for its duration of game time from when it enters the scene.
	/// </summary>
	public class ParticleSystem : Behaviour
	{
		public float duration = 1f;
		float born;

		void Awake() => born = Time.time;

		public bool IsAlive() => Time.time - born < duration;
	}

	public class TerrainData : Object
	{
		public int heightmapWidth, heightmapHeight;
		float[,] heights;

		public void SetHeights( int xBase, int yBase, float[,] values )
		{
			heights = heights ?? new float[ heightmapHeight, heightmapWidth ];
			for( int i = 0; i < values.GetLength( 0 ); ++i )
			{
				for( int j = 0; j < values.GetLength( 1 ); ++j )
				{
					heights[ yBase + i, xBase + j ] = values[ i, j ];
				}
			}
		}

		public float GetHeight( int x, int y ) => heights == null ? 0f : heights[ y, x ];
	}

	public class Terrain : Behaviour
	{
		public TerrainData terrainData;
	}

	public class Material : Object
	{
		Dictionary<string, Color> colors = new Dictionary<string, Color>();

		public Color GetColor( string name ) => colors.TryGetValue( name, out Color c ) ? c : default( Color );
		public void SetColor( string name, Color c ) => colors[ name ] = c;
		internal Material Copy() => new Material { colors = new Dictionary<string, Color>( colors ) };
		public override string ToString() => string.Join( " ", colors.Select( p => p.Key + "=" + p.Value ) );
	}

	public class Renderer : Behaviour
	{
		public Material material = new Material();

		internal override Component Copy()
		{
			Renderer copy = (Renderer)base.Copy();
			copy.material = material.Copy();
			return copy;
		}

		public override string ToString() => base.ToString() + " " + material;
	}
}

namespace UnityEngine.EventSystems
{
	public class EventSystem : Behaviour
	{
		public static EventSystem current;

		public GameObject currentSelectedGameObject { get; private set; }

		void OnEnable() => current = this;

		public void SetSelectedGameObject( GameObject selected ) => currentSelectedGameObject = selected;
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text = "";

		public override string ToString() => base.ToString() + " \"" + text + "\"";
	}

	public class Selectable : Behaviour
	{
		public void Select() => EventSystems.EventSystem.current.SetSelectedGameObject( gameObject );
	}

	public class InputField : Selectable
	{
		public string text = "";

		public override string ToString() => base.ToString() + " \"" + text + "\"";
	}
}

namespace UnityEngine.Advertisements
{
	public enum ShowResult
	{
		Failed, Skipped, Finished
	}

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	// The ad service's stand-in: ready once initialized; an ad shown plays to its end and reports
	// so on the next frame
	public static class Advertisement
	{
		internal static bool initialized;

		public static void Initialize( string gameId, bool testMode ) => initialized = true;
		public static bool isReady() => initialized;
		public static void Show( string zoneId, ShowOptions options ) => Engine.later.Add( () => options.resultCallback( ShowResult.Finished ) );
	}
}
