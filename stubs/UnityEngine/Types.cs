// Stand-in for the Unity engine, written here so the game's scripts can run without it: values,
// maths, time, input, saved preferences and the application.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public struct Vector3
	{
		public float x, y, z;

		public Vector3( float x, float y, float z )
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero => new Vector3( 0f, 0f, 0f );
		public static Vector3 up => new Vector3( 0f, 1f, 0f );
		public static Vector3 operator +( Vector3 a, Vector3 b ) => new Vector3( a.x + b.x, a.y + b.y, a.z + b.z );
		public static Vector3 operator -( Vector3 a, Vector3 b ) => new Vector3( a.x - b.x, a.y - b.y, a.z - b.z );
		public static Vector3 operator *( Vector3 a, float d ) => new Vector3( a.x * d, a.y * d, a.z * d );
		public override string ToString() => string.Format( "({0:F1}, {1:F1}, {2:F1})", x, y, z );
	}

	public struct Quaternion
	{
		public float x, y, z, w;

		public static Quaternion identity => new Quaternion { w = 1f };
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color( float r, float g, float b, float a = 1f )
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color Lerp( Color c, Color d, float t )
		{
			t = Mathf.Clamp01( t );
			return new Color( c.r + ( d.r - c.r ) * t, c.g + ( d.g - c.g ) * t, c.b + ( d.b - c.b ) * t, c.a + ( d.a - c.a ) * t );
		}

		public override string ToString() => string.Format( "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a );
	}

	public static class Mathf
	{
		public static float Abs( float f ) => Math.Abs( f );
		public static float Clamp( float v, float min, float max ) => v < min ? min : v > max ? max : v;
		public static float Clamp01( float v ) => Clamp( v, 0f, 1f );
		public static float Lerp( float a, float b, float t ) => a + ( b - a ) * Clamp01( t );

		// Two-dimensional gradient noise in 0..1, smooth between whole coordinates
		public static float PerlinNoise( float x, float y )
		{
			int xi = (int)Math.Floor( x ), yi = (int)Math.Floor( y );
			float fx = x - xi, fy = y - yi, u = Fade( fx ), v = Fade( fy );
			float bottom = Lerp( Grad( xi, yi, fx, fy ), Grad( xi + 1, yi, fx - 1f, fy ), u );
			float top = Lerp( Grad( xi, yi + 1, fx, fy - 1f ), Grad( xi + 1, yi + 1, fx - 1f, fy - 1f ), u );
			return Clamp01( Lerp( bottom, top, v ) * 0.5f + 0.5f );
		}

		static float Fade( float t ) => t * t * t * ( t * ( t * 6f - 15f ) + 10f );

		static float Grad( int x, int y, float dx, float dy )
		{
			uint h = unchecked( (uint)( x * 374761393 + y * 668265263 ) );
			h = unchecked( ( h ^ ( h >> 13 ) ) * 1274126177u );
			return ( ( h & 1 ) == 0 ? dx : -dx ) + ( ( h & 2 ) == 0 ? dy : -dy );
		}
	}

	public static class Random
	{
		static System.Random random = new System.Random();

		public static float Range( float min, float max ) => min + (float)random.NextDouble() * ( max - min );
	}

	public static class Time
	{
		/// <summary>
		/// Setting fixedDeltaTime changes nothing here; Unity uses it as the interval between
		/// FixedUpdate calls.
		/// </summary>
		public static float deltaTime, time, timeScale = 1f, fixedDeltaTime = 1f / 60f;
	}

	public enum KeyCode
	{
		/// <summary>
		/// Only these keys exist here, so any other key name in a frames command fails to parse.
		/// </summary>
		Escape, F1, F5, F8, F12, RightShift
	}

	public static class Input
	{
		internal static HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();

		public static bool GetKey( KeyCode key ) => held.Contains( key );
		public static bool GetKeyDown( KeyCode key ) => down.Contains( key );
		/// <summary>
		/// Only Cancel, bound to Escape, is known here; any other name gives false, where Unity
		/// throws for a button not set up.
		/// </summary>
		public static bool GetButtonDown( string button ) => button == "Cancel" && GetKeyDown( KeyCode.Escape );
	}

	/// <summary>
	/// Kept in a plain text file, a key and a value a line, written at each change.
	/// </summary>
	public static class PlayerPrefs
	{
		public static string FilePath = "PlayerPrefs.txt";

		static Dictionary<string, string> Load() => File.Exists( FilePath ) ? File.ReadAllLines( FilePath ).Select( l => l.Split( '\t' ) ).ToDictionary( p => p[ 0 ], p => p[ 1 ] ) : new Dictionary<string, string>();

		public static string GetString( string key, string defaultValue ) => Load().TryGetValue( key, out string v ) ? v : defaultValue;
		public static int GetInt( string key, int defaultValue ) => int.TryParse( GetString( key, null ), out int v ) ? v : defaultValue;
		public static void SetInt( string key, int value ) => SetString( key, value.ToString() );
		public static void DeleteAll() => File.Delete( FilePath );

		public static void SetString( string key, string value )
		{
			Dictionary<string, string> prefs = Load();
			prefs[ key ] = value;
			File.WriteAllLines( FilePath, prefs.Select( p => p.Key + "\t" + p.Value ) );
		}
	}

	public static class Application
	{
		/// <summary>
		/// Ignored here: every frame is one sixtieth of a second of game time, whatever the rate.
		/// </summary>
		public static int targetFrameRate;

		// The renderer's stand-in: every frame is a blank placeholder image
		public static void CaptureScreenshot( string path )
		{
			Directory.CreateDirectory( Path.GetDirectoryName( Path.GetFullPath( path ) ) );
			File.WriteAllBytes( path, Convert.FromBase64String( "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAAAAAA6fptVAAAACklEQVR4nGP4DwABAQEAsTj2FAAAAABJRU5ErkJggg==" ) );
		}

		public static void Quit() => Engine.Quit = true;
	}

	public static class Screen
	{
		public static int sleepTimeout;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1, SystemSetting = -2;
	}

	public static class Resources
	{
		public static Object Load( string path ) => Engine.prefabs.TryGetValue( path, out GameObject go ) ? go : null;
	}

	public static class Debug
	{
		public static void Log( object message ) => Console.WriteLine( message );
	}

	public class ExecuteInEditModeAttribute : Attribute
	{
	}

	public static class RenderSettings
	{
		public static Color fogColor;
	}

	// Sign-in stand-in: there is no account service here, so signing in always fails
	public static class Social
	{
		public static LocalUser localUser = new LocalUser();
	}

	public class LocalUser
	{
		public void Authenticate( Action<bool> callback ) => callback( false );
	}
}
