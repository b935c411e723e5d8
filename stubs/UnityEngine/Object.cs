// Stand-in for the Unity 4 engine's object model (Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform): the scene's object tree, components, messages, Instantiate and
// Destroy. It is not Unity; it does the engine's part so that the game's scripts can run.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Object
	{
		string m_name = string.Empty;
		internal bool m_destroyed;
		static List<Object> s_pendingDestroy = new List<Object>();

		public virtual string name
		{
			get { return m_name; }
			set { m_name = value; }
		}

		/// <summary>
		/// A destroyed object compares equal to null, as in Unity.
		/// </summary>
		public static bool operator ==( Object a, Object b )
		{
			bool aNull = ((object)a == null) || a.m_destroyed;
			bool bNull = ((object)b == null) || b.m_destroyed;
			if ( aNull || bNull )
				return aNull && bNull;
			return ReferenceEquals( a, b );
		}

		public static bool operator !=( Object a, Object b ) { return !(a == b); }
		public static implicit operator bool( Object o ) { return o != null; }
		public override bool Equals( object other ) { return this == (other as Object); }
		public override int GetHashCode() { return RuntimeHelpers.GetHashCode( this ); }

		/// <summary>
		/// Copies a GameObject, or a component's GameObject, with its children and components.
		/// Serialized fields are copied; references into the copied hierarchy point at the copies.
		/// </summary>
		public static Object Instantiate( Object original, Vector3 position, Quaternion rotation )
		{
			GameObject source = (original as GameObject) ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			GameObject copy = CloneTree( source, map );
			foreach ( KeyValuePair<Object, Object> pair in map )
			{
				if ( pair.Key is Component )
					CopyFields( pair.Key, pair.Value, map, typeof( Component ) );
			}
			copy.name = source.name + "(Clone)";
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			// A copy gets only Awake here, unlike Unity, which also calls OnEnable on its enabled
			// scripts.
			copy.Awaken();
			return map[original];
		}

		static GameObject CloneTree( GameObject source, Dictionary<Object, Object> map )
		{
			var copy = new GameObject( source.name, false );
			copy.tag = source.tag;
			copy.m_active = source.m_active;
			map[source] = copy;
			map[source.transform] = copy.transform;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			copy.transform.localScale = source.transform.localScale;
			foreach ( Component c in source.m_components )
			{
				if ( !(c is Transform) )
					map[c] = copy.Attach( (Component)Activator.CreateInstance( c.GetType(), true ) );
			}
			foreach ( Transform child in source.transform.m_children )
				CloneTree( child.gameObject, map ).transform.SetParentLocal( copy.transform );
			return copy;
		}

		static void CopyFields( object source, object target, Dictionary<Object, Object> map, Type stopAt )
		{
			for ( Type t = source.GetType(); t != null && t != stopAt && t != typeof( object ); t = t.BaseType )
			{
				foreach ( FieldInfo f in t.GetFields( BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly ) )
				{
					if ( IsSerialized( f ) )
						f.SetValue( target, CopyValue( f.GetValue( source ), map ) );
				}
			}
		}

		internal static bool IsSerialized( FieldInfo f )
		{
			if ( f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined( typeof( NonSerializedAttribute ), false ) )
				return false;
			if ( !f.IsPublic && !f.IsDefined( typeof( SerializeField ), true ) )
				return false;
			return !typeof( Delegate ).IsAssignableFrom( f.FieldType );
		}

		static object CopyValue( object value, Dictionary<Object, Object> map )
		{
			if ( value == null || value is string || value.GetType().IsValueType )
				return value;
			Object obj = value as Object;
			if ( (object)obj != null )
				return map.ContainsKey( obj ) ? map[obj] : obj;
			Type t = value.GetType();
			Array array = value as Array;
			if ( array != null )
			{
				Array copy = Array.CreateInstance( t.GetElementType(), array.Length );
				for ( int i = 0; i < array.Length; ++i )
					copy.SetValue( CopyValue( array.GetValue( i ), map ), i );
				return copy;
			}
			if ( t.IsGenericType && t.GetGenericTypeDefinition() == typeof( List<> ) )
			{
				IList copy = (IList)Activator.CreateInstance( t );
				foreach ( object item in (IList)value )
					copy.Add( CopyValue( item, map ) );
				return copy;
			}
			if ( t.IsDefined( typeof( SerializableAttribute ), false ) )
			{
				object copy = RuntimeHelpers.GetUninitializedObject( t );
				CopyFields( value, copy, map, null );
				return copy;
			}
			// A value of a class without Serializable is shared by the original and the copy here.
			// Unity does not serialize such a field and leaves the copy with the value its class
			// initialiser gives.
			return value;
		}

		/// <summary>
		/// Removes a GameObject with its children, or one component, at the end of the frame.
		/// </summary>
		public static void Destroy( Object obj )
		{
			if ( (object)obj != null && !s_pendingDestroy.Contains( obj ) )
				s_pendingDestroy.Add( obj );
		}

		internal static void FlushDestroyed()
		{
			List<Object> pending = new List<Object>( s_pendingDestroy );
			s_pendingDestroy.Clear();
			foreach ( Object obj in pending )
				obj.DestroyNow();
		}

		/// <summary>
		/// Destruction here only sets the flag and unlinks the object. No OnDestroy message is
		/// sent, unlike Unity, which calls OnDestroy on the scripts of a destroyed object.
		/// </summary>
		internal virtual void DestroyNow()
		{
			m_destroyed = true;
		}

		public static void DontDestroyOnLoad( Object target )
		{
			GameObject go = (target as GameObject) ?? ((Component)target).gameObject;
			go.transform.root.gameObject.m_keep = true;
		}

		/// <summary>
		/// Active objects only.
		/// </summary>
		public static Object FindObjectOfType( Type type )
		{
			Object[] found = FindObjectsOfType( type );
			return found.Length > 0 ? found[0] : null;
		}

		public static Object[] FindObjectsOfType( Type type )
		{
			var found = new List<Object>();
			foreach ( GameObject go in GameObject.s_all )
			{
				if ( !go.activeInHierarchy )
					continue;
				if ( type.IsInstanceOfType( go ) )
					found.Add( go );
				foreach ( Component c in go.m_components )
				{
					if ( type.IsInstanceOfType( c ) )
						found.Add( c );
				}
			}
			return found.ToArray();
		}

		internal static void ForgetAll()
		{
			s_pendingDestroy.Clear();
		}
	}

	public class GameObject : Object
	{
		internal static List<GameObject> s_all = new List<GameObject>();

		internal List<Component> m_components = new List<Component>();
		internal bool m_active = true;
		internal bool m_keep;
		bool m_prefab;
		public string tag = "Untagged";
		public Transform transform { get; private set; }

		public GameObject() : this( "New Game Object" ) { }
		public GameObject( string name ) : this( name, false ) { }

		internal GameObject( string name, bool prefab )
		{
			this.name = name;
			m_prefab = prefab;
			transform = (Transform)Attach( new Transform() );
			if ( !prefab )
				s_all.Add( this );
		}

		public bool activeSelf { get { return m_active; } }

		/// <summary>
		/// Prefabs are never active: they are not in the scene.
		/// </summary>
		public bool activeInHierarchy
		{
			get { return m_active && !m_prefab && !m_destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		/// <summary>
		/// Neither OnEnable nor OnDisable is sent here when the active state changes, unlike Unity,
		/// which sends them. Only Awake reaches components that have not had it.
		/// </summary>
		public void SetActive( bool value )
		{
			m_active = value;
			Awaken();
		}

		internal Component Attach( Component c )
		{
			c.m_gameObject = this;
			m_components.Add( c );
			return c;
		}

		/// <summary>
		/// Calls Awake once on each component of this active hierarchy that has not had it.
		/// </summary>
		internal void Awaken()
		{
			if ( !activeInHierarchy )
				return;
			foreach ( Component c in m_components.ToArray() )
			{
				if ( !c.m_awoken )
				{
					c.m_awoken = true;
					Messages.Send( this, c, "Awake", null );
				}
			}
			foreach ( Transform child in transform.m_children.ToArray() )
				child.gameObject.Awaken();
		}

		/// <summary>
		/// Only Awake is sent to the new component here, unlike Unity, which also calls OnEnable on
		/// an enabled script added to an active object.
		/// </summary>
		public Component AddComponent( Type type )
		{
			Component c = Attach( (Component)Activator.CreateInstance( type, true ) );
			Awaken();
			return c;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent( typeof( T ) );
		}

		public T GetComponent<T>() where T : class
		{
			foreach ( Component c in m_components )
			{
				if ( c is T && !c.m_destroyed )
					return c as T;
			}
			return null;
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }

		/// <summary>
		/// Active objects only.
		/// </summary>
		public static GameObject Find( string name )
		{
			foreach ( GameObject go in s_all )
			{
				// The whole string is compared with each name here, unlike Unity, which treats a
				// name containing slashes as a path down the hierarchy.
				if ( go.name == name && go.activeInHierarchy )
					return go;
			}
			return null;
		}

		public static GameObject[] FindGameObjectsWithTag( string tag )
		{
			return s_all.FindAll( go => go.tag == tag && go.activeInHierarchy ).ToArray();
		}

		internal override void DestroyNow()
		{
			if ( m_destroyed )
				return;
			base.DestroyNow();
			foreach ( Transform child in transform.m_children.ToArray() )
				child.gameObject.DestroyNow();
			foreach ( Component c in m_components )
				c.m_destroyed = true;
			if ( transform.parent != null )
				transform.parent.m_children.Remove( transform );
			s_all.Remove( this );
		}
	}

	public class Component : Object
	{
		internal GameObject m_gameObject;
		internal bool m_awoken;
		internal bool m_started;

		public GameObject gameObject { get { return m_gameObject; } }
		public Transform transform { get { return m_gameObject.transform; } }
		public Renderer renderer { get { return m_gameObject.renderer; } }
		public Camera camera { get { return m_gameObject.camera; } }
		public AudioSource audio { get { return m_gameObject.audio; } }

		public override string name
		{
			get { return m_gameObject.name; }
			set { m_gameObject.name = value; }
		}

		public T GetComponent<T>() where T : class { return m_gameObject.GetComponent<T>(); }

		/// <summary>
		/// This object first, then its children depth first; active objects only.
		/// </summary>
		public T GetComponentInChildren<T>() where T : class
		{
			if ( !m_gameObject.activeInHierarchy )
				return null;
			T found = GetComponent<T>();
			foreach ( Transform child in transform.m_children )
			{
				if ( found == null )
					found = child.GetComponentInChildren<T>();
			}
			return found;
		}

		public void SendMessage( string methodName, object value )
		{
			SendMessage( methodName, value, SendMessageOptions.RequireReceiver );
		}

		public void SendMessage( string methodName, object value, SendMessageOptions options )
		{
			Messages.Require( Messages.Send( m_gameObject, methodName, value ), methodName, options );
		}

		/// <summary>
		/// This object, then each of its parents.
		/// </summary>
		public void SendMessageUpwards( string methodName, object value, SendMessageOptions options )
		{
			bool received = false;
			for ( Transform t = transform; t != null; t = t.parent )
				received |= Messages.Send( t.gameObject, methodName, value );
			Messages.Require( received, methodName, options );
		}

		internal override void DestroyNow()
		{
			base.DestroyNow();
			m_gameObject.m_components.Remove( this );
		}
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// A plain field here, so changing it sends neither OnEnable nor OnDisable, unlike Unity,
		/// where enabled is a property whose changes call them.
		/// </summary>
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
	}

	public class Transform : Component
	{
		Vector3 m_localPosition;
		Quaternion m_localRotation = Quaternion.identity;
		Vector3 m_localScale = Vector3.one;
		Transform m_parent;
		internal List<Transform> m_children = new List<Transform>();

		public Vector3 localPosition { get { return m_localPosition; } set { m_localPosition = value; } }
		public Quaternion localRotation { get { return m_localRotation; } set { m_localRotation = value; } }
		public Vector3 localScale { get { return m_localScale; } set { m_localScale = value; } }

		public Vector3 position
		{
			get { return m_parent == null ? m_localPosition : m_parent.TransformPoint( m_localPosition ); }
			set { m_localPosition = m_parent == null ? value : m_parent.InverseTransformPoint( value ); }
		}

		public Quaternion rotation
		{
			get { return m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation; }
			set { m_localRotation = m_parent == null ? value : Quaternion.Inverse( m_parent.rotation ) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler( value.x, value.y, value.z ); }
		}

		public Vector3 lossyScale
		{
			get { return m_parent == null ? m_localScale : Vector3.Scale( m_parent.lossyScale, m_localScale ); }
		}

		public Transform root { get { return m_parent == null ? this : m_parent.root; } }

		/// <summary>
		/// Setting the parent keeps the world position and rotation.
		/// </summary>
		public Transform parent
		{
			get { return m_parent; }
			set
			{
				Vector3 worldPosition = position;
				Quaternion worldRotation = rotation;
				SetParentLocal( value );
				position = worldPosition;
				rotation = worldRotation;
				gameObject.Awaken();
			}
		}

		internal void SetParentLocal( Transform value )
		{
			if ( m_parent != null )
				m_parent.m_children.Remove( this );
			m_parent = value;
			if ( value != null )
				value.m_children.Add( this );
		}

		public Vector3 TransformPoint( Vector3 point )
		{
			return position + rotation * Vector3.Scale( lossyScale, point );
		}

		public Vector3 InverseTransformPoint( Vector3 point )
		{
			Vector3 local = Quaternion.Inverse( rotation ) * (point - position);
			Vector3 scale = lossyScale;
			return new Vector3( local.x / scale.x, local.y / scale.y, local.z / scale.z );
		}

		/// <summary>
		/// Direct children only, inactive ones too.
		/// </summary>
		public Transform FindChild( string name )
		{
			return m_children.Find( child => child.name == name );
		}

		/// <summary>
		/// Moves along this transform's own axes.
		/// </summary>
		public void Translate( Vector3 translation )
		{
			position += rotation * translation;
		}
	}

	/// <summary>
	/// SendMessage's delivery: every component's method of that name, public or private, taking
	/// no parameter or one that the value fits.
	/// </summary>
	static class Messages
	{
		static Dictionary<KeyValuePair<Type, string>, MethodInfo[]> s_methods = new Dictionary<KeyValuePair<Type, string>, MethodInfo[]>();

		internal static bool Send( GameObject go, string methodName, object value )
		{
			bool received = false;
			foreach ( Component c in go.m_components.ToArray() )
			{
				if ( !c.m_destroyed )
					received |= Send( go, c, methodName, value );
			}
			return received;
		}

		internal static bool Send( GameObject go, Component c, string methodName, object value )
		{
			foreach ( MethodInfo m in Methods( c.GetType(), methodName ) )
			{
				ParameterInfo[] parameters = m.GetParameters();
				if ( parameters.Length == 1 && !(value == null ? !parameters[0].ParameterType.IsValueType : parameters[0].ParameterType.IsInstanceOfType( value )) )
					continue;
				try
				{
					m.Invoke( c, parameters.Length == 0 ? null : new object[] { value } );
				}
				catch ( TargetInvocationException e )
				{
					ExceptionDispatchInfo.Capture( e.InnerException ).Throw();
				}
				return true;
			}
			return false;
		}

		static MethodInfo[] Methods( Type type, string methodName )
		{
			var key = new KeyValuePair<Type, string>( type, methodName );
			MethodInfo[] found;
			if ( !s_methods.TryGetValue( key, out found ) )
			{
				var list = new List<MethodInfo>();
				for ( Type t = type; t != null && t != typeof( Object ); t = t.BaseType )
				{
					foreach ( MethodInfo m in t.GetMethods( BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly ) )
					{
						if ( m.Name == methodName && m.GetParameters().Length <= 1 && !m.IsGenericMethod )
							list.Add( m );
					}
				}
				found = list.ToArray();
				s_methods[key] = found;
			}
			return found;
		}

		internal static void Require( bool received, string methodName, SendMessageOptions options )
		{
			if ( !received && options == SendMessageOptions.RequireReceiver )
				Debug.LogError( "SendMessage " + methodName + " has no receiver!" );
		}
	}
}
