// Stand-in for the Unity engine, written here so the game's scripts can run without it: objects,
// components, the scene and the frame loop that calls the scripts' Awake, OnEnable, Start,
// FixedUpdate, Update and LateUpdate as the engine does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		// A destroyed or missing object is false, as in the engine
		public static implicit operator bool( Object o ) => o != null && !o.destroyed;

		public override string ToString() => GetType().Name;

		/// <summary>
		/// Only a GameObject can be copied here, anything else throws InvalidCastException; Unity
		/// also copies single components and other assets.
		/// </summary>
		public static Object Instantiate( Object original ) => Instantiate( original, ( (GameObject)original ).transform.position, ( (GameObject)original ).transform.rotation );

		public static Object Instantiate( Object original, Vector3 position, Quaternion rotation )
		{
			GameObject copy = ( (GameObject)original ).Clone( null );
			copy.name = original.name + "(Clone)";
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			Engine.Wake( copy );
			return copy;
		}

		// Takes effect at the end of the frame
		public static void Destroy( Object o )
		{
			if( o )
			{
				Engine.doomed.Add( o );
			}
		}
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		public Transform transform;
		public bool activeSelf { get; private set; } = true;
		internal List<Component> components = new List<Component>();

		public GameObject( string name )
		{
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.Scene.Add( this );
		}

		public bool activeInHierarchy => activeSelf && ( !transform.parent || transform.parent.gameObject.activeInHierarchy );

		/// <summary>
		/// A name with a slash is not read as a path here, unlike Unity.
		/// </summary>
		public static GameObject Find( string name ) => Engine.Scene.FirstOrDefault( g => g.name == name && g.activeInHierarchy );

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

		public T[] GetComponents<T>() => components.OfType<T>().ToArray();

		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T();
			c.gameObject = this;
			components.Add( c );
			Engine.Wake( c );
			return c;
		}

		/// <summary>
		/// Switching an object off calls no OnDisable here, unlike Unity.
		/// </summary>
		public void SetActive( bool value )
		{
			bool was = activeInHierarchy;
			activeSelf = value;
			if( !was )
			{
				Engine.Wake( this );
			}
		}

		internal GameObject Clone( Transform parent )
		{
			GameObject copy = (GameObject)MemberwiseClone();
			copy.components = new List<Component>();
			foreach( Component c in components )
			{
				Component k = c.Copy();
				k.gameObject = copy;
				if( k is Behaviour b )
				{
					b.awoken = b.started = false;
				}
				copy.components.Add( k );
			}
			copy.transform = copy.GetComponent<Transform>();
			copy.transform.children = new List<Transform>();
			copy.transform.SetParent( parent, false );
			Engine.Scene.Add( copy );
			foreach( Transform child in transform.children )
			{
				child.gameObject.Clone( copy.transform );
			}
			return copy;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;

		public Transform transform => gameObject.transform;

		public string tag
		{
			get => gameObject.tag;
			set => gameObject.tag = value;
		}

		public T GetComponent<T>() => gameObject.GetComponent<T>();

		internal virtual Component Copy() => (Component)MemberwiseClone();
	}

	public class Behaviour : Component
	{
		bool on = true;
		internal bool awoken, started;

		public bool enabled
		{
			get => on;
			// Turning a component off calls no OnDisable here, unlike Unity.
			set
			{
				bool was = on;
				on = value;
				if( value && !was && awoken && gameObject.activeInHierarchy )
				{
					Engine.Call( this, "OnEnable" );
				}
			}
		}

		public override string ToString() => base.ToString() + ( on ? "" : " (off)" );
	}

	public class MonoBehaviour : Behaviour
	{
	}

	public class Transform : Component, IEnumerable
	{
		// Kept relative to the parent
		public Vector3 localPosition;
		public Quaternion rotation = Quaternion.identity;
		public Transform parent { get; private set; }
		internal List<Transform> children = new List<Transform>();

		/// <summary>
		/// The parent's position plus the local one; rotation and scale are ignored, where Unity
		/// applies the parent's rotation and scale.
		/// </summary>
		public Vector3 position
		{
			get => parent ? parent.position + localPosition : localPosition;
			set => localPosition = parent ? value - parent.position : value;
		}

		public int childCount => children.Count;

		public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

		public void SetParent( Transform p ) => SetParent( p, true );

		public void SetParent( Transform p, bool worldPositionStays )
		{
			Vector3 world = position;
			parent?.children.Remove( this );
			parent = p;
			p?.children.Add( this );
			if( worldPositionStays )
			{
				position = world;
			}
		}

		// A path of child names such as "Panel/Number"
		public Transform Find( string path )
		{
			Transform t = this;
			foreach( string part in path.Split( '/' ) )
			{
				t = t?.children.FirstOrDefault( c => c.gameObject.name == part );
			}
			return t;
		}

		public Transform FindChild( string path ) => Find( path );
	}

	/// <summary>
	/// The host's side of the engine: prefabs, the frame loop, held keys and a scene cleared for a
	/// new start.
	/// </summary>
	public static class Engine
	{
		public static readonly List<GameObject> Scene = new List<GameObject>();
		public static bool Quit;
		internal static List<Object> doomed = new List<Object>();
		internal static List<Action> later = new List<Action>();
		internal static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		static bool running;

		// Takes the object out of the scene as a prefab asset, loaded by path when one is given
		public static void Prefab( string path, GameObject go )
		{
			Leave( go );
			if( path != null )
			{
				prefabs[ path ] = go;
			}
		}

		public static void Hold( params KeyCode[] keys )
		{
			Input.held = new HashSet<KeyCode>( keys );
			Input.down = new HashSet<KeyCode>( keys );
		}

		// One frame of 1/60 s of game time, scaled by Time.timeScale
		public static void Step()
		{
			if( !running )
			{
				running = true;
				foreach( GameObject go in Scene.Where( g => !g.transform.parent ).ToList() )
				{
					Wake( go );
				}
			}
			foreach( Action a in later.ToList() )
			{
				later.Remove( a );
				a();
			}
			Time.deltaTime = Time.timeScale / 60f;
			Time.time += Time.deltaTime;
			Phase( "Start", false );
			if( Time.timeScale > 0f )
			{
				// FixedUpdate runs once per unpaused frame, where Unity runs as many fixed steps
				// as fit in the elapsed time.
				Phase( "FixedUpdate", true );
			}
			Phase( "Update", true );
			Phase( "LateUpdate", true );
			foreach( Object o in doomed.ToList() )
			{
				Kill( o );
			}
			doomed.Clear();
			Input.down.Clear();
		}

		public static void Clear()
		{
			Scene.Clear();
			doomed.Clear();
			later.Clear();
			prefabs.Clear();
			running = Quit = false;
			Time.timeScale = 1f;
			Time.time = 0f;
			Hold();
			Advertisements.Advertisement.initialized = false;
		}

		internal static void Call( Behaviour b, string method )
		{
			try
			{
				b.GetType().GetMethod( method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes )?.Invoke( b, null );
			}
			catch( TargetInvocationException e )
			{
				// Printed, and the frame goes on, as in the engine
				Debug.Log( e.InnerException.GetType().Name + " in " + b.GetType().Name + "." + method + ": " + e.InnerException.Message );
			}
		}

		// Awake and OnEnable of what enters the scene active, once the frames have begun
		internal static void Wake( GameObject go )
		{
			foreach( Component c in go.components.ToList() )
			{
				Wake( c );
			}
			foreach( Transform t in go.transform.children.ToList() )
			{
				Wake( t.gameObject );
			}
		}

		internal static void Wake( Component c )
		{
			if( running && c is Behaviour b && b.gameObject.activeInHierarchy && Scene.Contains( b.gameObject ) )
			{
				if( !b.awoken )
				{
					b.awoken = true;
					Call( b, "Awake" );
				}
				if( b.enabled )
				{
					Call( b, "OnEnable" );
				}
			}
		}

		static void Phase( string method, bool started )
		{
			foreach( Behaviour b in Scene.SelectMany( g => g.components ).OfType<Behaviour>().ToList() )
			{
				if( b.started == started && b.enabled && b.gameObject.activeInHierarchy )
				{
					b.started = true;
					Call( b, method );
				}
			}
		}

		static void Leave( GameObject go, bool kill = false )
		{
			Scene.Remove( go );
			go.destroyed |= kill;
			foreach( Component c in go.components )
			{
				c.destroyed |= kill;
			}
			foreach( Transform t in go.transform.children )
			{
				Leave( t.gameObject, kill );
			}
		}

		/// <summary>
		/// Destroying calls no OnDisable or OnDestroy here, unlike Unity.
		/// </summary>
		static void Kill( Object o )
		{
			o.destroyed = true;
			if( o is Component c )
			{
				c.gameObject.components.Remove( c );
				return;
			}
			( (GameObject)o ).transform.SetParent( null );
			Leave( (GameObject)o, true );
		}
	}
}
