// Stand-in for the Unity 4 engine's player loop and its static services (Time, Input, Debug,
// Screen, Application), plus Runner: the small entry point through which a host program or a
// test registers levels, sets the mouse and runs frames, as the Unity player would.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float smoothDeltaTime { get; internal set; }
		public static float timeSinceLevelLoad { get; internal set; }
	}

	public static class Input
	{
		internal static bool s_held;
		internal static bool s_down;
		internal static bool s_up;

		public static Vector3 mousePosition { get; internal set; }

		/// <summary>
		/// Only the left button (0) exists here.
		/// </summary>
		public static bool GetMouseButton( int button ) { return button == 0 && s_held; }
		public static bool GetMouseButtonDown( int button ) { return button == 0 && s_down; }
	}

	public static class Debug
	{
		public static void Log( object message ) { Console.WriteLine( message ); }
		public static void LogError( object message ) { Console.WriteLine( "Error: " + message ); }
	}

	/// <summary>
	/// The game's 400x300 screen.
	/// </summary>
	public static class Screen
	{
		public static bool showCursor = true;
		public static int width { get { return 400; } }
		public static int height { get { return 300; } }
	}

	public static class Application
	{
		public static int loadedLevel { get; internal set; }
		public static string loadedLevelName { get { return Runner.s_levels[loadedLevel].Key; } }

		/// <summary>
		/// The level loads at the end of this frame.
		/// </summary>
		public static void LoadLevel( string name )
		{
			int level = Runner.s_levels.FindIndex( l => l.Key == name );
			if ( level < 0 )
				Debug.LogError( "Level '" + name + "' is not registered" );
			else
				Runner.s_levelRequested = level;
		}
	}

	/// <summary>
	/// The host's side of the engine: levels in build order, the mouse, the frames, prefabs and the
	/// serialized fields that a scene would set.
	/// </summary>
	public static class Runner
	{
		internal static List<KeyValuePair<string, Action>> s_levels = new List<KeyValuePair<string, Action>>();
		internal static int s_levelRequested = -1;
		static Component s_mouseTarget;
		static bool s_wasHeld;
		static HashSet<KeyValuePair<Collider, Collider>> s_touching = new HashSet<KeyValuePair<Collider, Collider>>();

		/// <summary>
		/// Removes every object, forgets the levels and restarts the clocks and the mouse.
		/// </summary>
		public static void Reset()
		{
			foreach ( GameObject go in GameObject.s_all.ToArray() )
				go.DestroyNow();
			Object.ForgetAll();
			s_levels.Clear();
			s_levelRequested = -1;
			s_mouseTarget = null;
			s_touching.Clear();
			Time.timeSinceLevelLoad = 0;
			SetMouse( 0, 0, false );
			s_wasHeld = Input.s_down = Input.s_up = false;
		}

		/// <summary>
		/// Levels get their numbers in the order they are added; build lays out the level's objects.
		/// </summary>
		public static void AddLevel( string name, Action build )
		{
			s_levels.Add( new KeyValuePair<string, Action>( name, build ) );
		}

		public static void LoadFirstLevel()
		{
			LoadLevel( 0 );
		}

		/// <summary>
		/// An object outside the scene, for Instantiate to copy: never active, never found, and kept
		/// across level loads.
		/// </summary>
		public static GameObject NewPrefab( string name )
		{
			return new GameObject( name, true );
		}

		/// <summary>
		/// Sets a serialized field (public or [SerializeField]) by name, as a scene or prefab would.
		/// </summary>
		public static void SetField( object target, string field, object value )
		{
			for ( Type t = target.GetType(); t != null; t = t.BaseType )
			{
				FieldInfo f = t.GetField( field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly );
				if ( f != null && Object.IsSerialized( f ) )
				{
					f.SetValue( target, value );
					return;
				}
			}
			throw new ArgumentException( target.GetType().Name + " has no serialized field " + field );
		}

		/// <summary>
		/// The mouse at screen pixel (x, y), with the left button held or not.
		/// </summary>
		public static void SetMouse( float x, float y, bool held )
		{
			Input.mousePosition = new Vector3( x, y, 0 );
			Input.s_held = held;
		}

		/// <summary>
		/// One frame: mouse events, new overlaps, Start, Update, then destroys and a requested load.
		/// </summary>
		public static void Frame( float deltaTime )
		{
			Time.deltaTime = deltaTime;
			Time.smoothDeltaTime = deltaTime;
			Time.timeSinceLevelLoad += deltaTime;
			Input.s_down = Input.s_held && !s_wasHeld;
			Input.s_up = !Input.s_held && s_wasHeld;
			s_wasHeld = Input.s_held;

			MouseEvents();
			Overlaps();

			var components = new List<Component>();
			foreach ( GameObject go in GameObject.s_all.ToArray() )
				components.AddRange( go.m_components );
			foreach ( Component c in components )
			{
				if ( !c.m_started && Runs( c ) )
				{
					c.m_started = true;
					Messages.Send( c.gameObject, c, "Start", null );
				}
			}
			foreach ( Component c in components )
			{
				if ( c.m_started && Runs( c ) )
					Messages.Send( c.gameObject, c, "Update", null );
			}

			Object.FlushDestroyed();
			if ( s_levelRequested >= 0 )
				LoadLevel( s_levelRequested );
		}

		static bool Runs( Component c )
		{
			Behaviour b = c as Behaviour;
			return !c.m_destroyed && c.gameObject.activeInHierarchy && (b == null || b.enabled);
		}

		static void LoadLevel( int level )
		{
			s_levelRequested = -1;
			var survivors = new List<GameObject>();
			foreach ( GameObject go in GameObject.s_all.ToArray() )
			{
				if ( go.transform.parent != null )
					continue;
				if ( go.m_keep )
					survivors.Add( go );
				else
					go.DestroyNow();
			}
			Application.loadedLevel = level;
			s_levels[level].Value();
			Time.timeSinceLevelLoad = 0;
			foreach ( GameObject go in survivors )
				Broadcast( go, "OnLevelWasLoaded", level );
		}

		static void Broadcast( GameObject go, string methodName, object value )
		{
			Messages.Send( go, methodName, value );
			foreach ( Transform child in go.transform.m_children.ToArray() )
				Broadcast( child.gameObject, methodName, value );
		}

		static List<Collider> LiveColliders()
		{
			var colliders = new List<Collider>();
			foreach ( Collider c in Object.FindObjectsOfType( typeof( Collider ) ) )
				colliders.Add( c );
			return colliders;
		}

		/// <summary>
		/// OnMouseDown goes to the object whose collider is under the mouse, nearest the camera
		/// first; OnMouseUp to the same object when the button is released.
		/// </summary>
		static void MouseEvents()
		{
			if ( Input.s_down )
			{
				Camera camera = Object.FindObjectOfType( typeof( Camera ) ) as Camera;
				s_mouseTarget = null;
				if ( camera != null )
				{
					Vector3 point = camera.ScreenToWorldPoint( Input.mousePosition );
					foreach ( Collider c in LiveColliders() )
					{
						Bounds b = c.worldBounds;
						if ( point.x >= b.min.x && point.x <= b.max.x && point.y >= b.min.y && point.y <= b.max.y && (s_mouseTarget == null || b.center.z < s_mouseTarget.transform.position.z) )
							s_mouseTarget = c;
					}
				}
				if ( s_mouseTarget != null )
					Messages.Send( s_mouseTarget.gameObject, "OnMouseDown", null );
			}
			if ( Input.s_up && s_mouseTarget != null )
			{
				Messages.Send( s_mouseTarget.gameObject, "OnMouseUp", null );
				s_mouseTarget = null;
			}
		}

		/// <summary>
		/// Two colliders of different objects that begin to overlap each get OnTriggerEnter (when
		/// either is a trigger) or OnCollisionEnter.
		/// </summary>
		static void Overlaps()
		{
			List<Collider> colliders = LiveColliders();
			var touching = new HashSet<KeyValuePair<Collider, Collider>>();
			for ( int i = 0; i < colliders.Count; ++i )
			{
				for ( int j = i + 1; j < colliders.Count; ++j )
				{
					Collider a = colliders[i];
					Collider b = colliders[j];
					if ( a.gameObject == b.gameObject || !a.worldBounds.Intersects( b.worldBounds ) )
						continue;
					var pair = new KeyValuePair<Collider, Collider>( a, b );
					touching.Add( pair );
					if ( s_touching.Contains( pair ) )
						continue;
					if ( a.isTrigger || b.isTrigger )
					{
						Messages.Send( a.gameObject, "OnTriggerEnter", b );
						Messages.Send( b.gameObject, "OnTriggerEnter", a );
					}
					else
					{
						Messages.Send( a.gameObject, "OnCollisionEnter", new Collision( b ) );
						Messages.Send( b.gameObject, "OnCollisionEnter", new Collision( a ) );
					}
				}
			}
			s_touching = touching;
		}
	}
}
