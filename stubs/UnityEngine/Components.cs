// Stand-in for the Unity 4 engine's built-in components and assets that the game's scripts use
// (Camera, Renderer, Material, Font, TextMesh, AnimationCurve, Animation, AudioSource, Collider,
// Mesh) and its script attributes. Nothing is drawn and no sound is heard: each keeps the state
// that the scripts read.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[AttributeUsage( AttributeTargets.Field )] public class SerializeField : Attribute { }
	[AttributeUsage( AttributeTargets.Field )] public class HideInInspector : Attribute { }
	[AttributeUsage( AttributeTargets.Class )] public class ExecuteInEditMode : Attribute { }

	/// <summary>
	/// Orthographic, looking along +z from its position, over the whole screen.
	/// </summary>
	public class Camera : Behaviour
	{
		public Color backgroundColor;
		public float orthographicSize = 5.0f;

		public Vector3 ScreenToWorldPoint( Vector3 position )
		{
			return ViewportToWorldPoint( new Vector3( position.x / Screen.width, position.y / Screen.height, position.z ) );
		}

		/// <summary>
		/// (0,0) is the bottom-left corner of the view and (1,1) the top-right.
		/// </summary>
		public Vector3 ViewportToWorldPoint( Vector3 position )
		{
			float halfHeight = orthographicSize;
			float halfWidth = halfHeight * Screen.width / Screen.height;
			Vector3 centre = transform.position;
			return new Vector3( centre.x + (position.x * 2 - 1) * halfWidth, centre.y + (position.y * 2 - 1) * halfHeight, centre.z + position.z );
		}
	}

	public class Renderer : Component
	{
		const float CHAR_WIDTH = 6.0f;
		const float LINE_HEIGHT = 12.0f;

		public bool enabled = true;
		public Material sharedMaterial;

		/// <summary>
		/// The area of the TextMesh's text on this object: its longest line by its number of lines.
		/// </summary>
		public Bounds bounds
		{
			get
			{
				TextMesh text = GetComponent<TextMesh>();
				string[] lines = (text != null && text.text != null) ? text.text.Split( '\n' ) : new string[0];
				int longest = 0;
				foreach ( string line in lines )
					longest = Math.Max( longest, line.Length );
				return new Bounds( transform.position, new Vector3( longest * CHAR_WIDTH, lines.Length * LINE_HEIGHT, 0 ) );
			}
		}
	}

	public class MeshRenderer : Renderer { }

	public class Material : Object
	{
		public Color color = Color.white;

		public Material( Material source ) { color = source.color; name = source.name; }
		internal Material() { }
	}

	public class Font : Object
	{
		public Material material = new Material();
	}

	public class TextMesh : Component
	{
		public string text = string.Empty;
		public Font font;
	}

	public struct Keyframe
	{
		public float time;
		public float value;

		public Keyframe( float time, float value ) { this.time = time; this.value = value; }
	}

	/// <summary>
	/// Straight lines between its keys, held flat before the first and after the last.
	/// </summary>
	public class AnimationCurve
	{
		public Keyframe[] keys;

		public AnimationCurve( params Keyframe[] keys ) { this.keys = keys; }

		public static AnimationCurve Linear( float timeStart, float valueStart, float timeEnd, float valueEnd )
		{
			return new AnimationCurve( new Keyframe( timeStart, valueStart ), new Keyframe( timeEnd, valueEnd ) );
		}

		public float Evaluate( float time )
		{
			if ( keys.Length == 0 )
				return 0;
			if ( time <= keys[0].time )
				return keys[0].value;
			for ( int k = 1; k < keys.Length; ++k )
			{
				if ( time <= keys[k].time )
					return Mathf.Lerp( keys[k - 1].value, keys[k].value, (time - keys[k - 1].time) / (keys[k].time - keys[k - 1].time) );
			}
			return keys[keys.Length - 1].value;
		}
	}

	public class AnimationClip : Object { }

	public class Animation : Behaviour
	{
		Dictionary<string, AnimationClip> m_clips = new Dictionary<string, AnimationClip>();
		string m_playing;

		public void AddClip( AnimationClip clip, string newName ) { m_clips[newName] = clip; }

		/// <summary>
		/// False, and nothing plays, for a clip that was never added.
		/// </summary>
		public bool Play( string animation )
		{
			if ( !m_clips.ContainsKey( animation ) )
				return false;
			m_playing = animation;
			return true;
		}

		public bool IsPlaying( string name ) { return m_playing == name; }
	}

	public class AudioClip : Object
	{
		public float length;

		public AudioClip( string name, float length ) { this.name = name; this.length = length; }
	}

	/// <summary>
	/// Plays silently: a clip counts as playing for its length, or until Stop when it loops.
	/// </summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1.0f;
		bool m_playing;
		float m_time;
		bool m_destroyWhenDone;

		public bool isPlaying { get { return m_playing; } }

		public void Play()
		{
			m_playing = clip != null;
			m_time = 0;
		}

		public void Stop() { m_playing = false; }

		/// <summary>
		/// Plays the clip once on a new object at the position, which is removed when it ends.
		/// </summary>
		public static void PlayClipAtPoint( AudioClip clip, Vector3 position, float volume = 1.0f )
		{
			var go = new GameObject( "One shot audio" );
			go.transform.position = position;
			var source = go.AddComponent<AudioSource>();
			source.clip = clip;
			source.volume = volume;
			source.m_destroyWhenDone = true;
			source.Play();
		}

		void Update()
		{
			if ( !m_playing )
				return;
			m_time += Time.deltaTime;
			if ( m_time >= clip.length )
			{
				if ( loop )
					m_time -= clip.length;
				else
					m_playing = false;
			}
			if ( !m_playing && m_destroyWhenDone )
				Destroy( gameObject );
		}
	}

	public class Collider : Component
	{
		public bool isTrigger;

		internal virtual Bounds worldBounds { get { return new Bounds( transform.position, Vector3.zero ); } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal override Bounds worldBounds
		{
			get
			{
				Vector3 scaled = Vector3.Scale( transform.lossyScale, size );
				return new Bounds( transform.TransformPoint( center ), new Vector3( Math.Abs( scaled.x ), Math.Abs( scaled.y ), Math.Abs( scaled.z ) ) );
			}
		}
	}

	/// <summary>
	/// What OnCollisionEnter is told: the other collider and its object.
	/// </summary>
	public class Collision
	{
		internal Collision( Collider other ) { collider = other; }

		public Collider collider { get; private set; }
		public GameObject gameObject { get { return collider.gameObject; } }
	}

	public class Mesh : Object { }
}
