// Stand-in for the ex2D sprite plugin's animation: clips with a length in seconds, looping or not,
// with events, and the component that plays them. No frames are drawn; the time, the events and
// the end of each clip are real.
using System.Collections.Generic;
using UnityEngine;

public class exSpriteAnimClip : Object
{
	/// <summary>
	/// At time seconds into the clip, methodName is sent with param: a GameObject, float, int,
	/// string, or null for none.
	/// </summary>
	[System.Serializable]
	public class EventInfo
	{
		public float time;
		public string methodName;
		public object param;
	}

	public float length = 1.0f;
	public float frameRate = 60.0f;
	public bool loop;
	public List<EventInfo> eventInfos = new List<EventInfo>();
}

public class exSpriteAnimation : MonoBehaviour
{
	public List<exSpriteAnimClip> animations = new List<exSpriteAnimClip>();

	exSpriteAnimClip m_playing;
	float m_time;

	/// <summary>
	/// Each clip is added once.
	/// </summary>
	public void AddAnimation( exSpriteAnimClip clip )
	{
		if ( !animations.Contains( clip ) )
			animations.Add( clip );
	}

	public void Play( string name )
	{
		Play( name, 0 );
	}

	/// <summary>
	/// Starts the added clip of that name at the frame; an unknown name plays nothing.
	/// </summary>
	public void Play( string name, int frame )
	{
		exSpriteAnimClip clip = animations.Find( a => a.name == name );
		if ( clip != null )
		{
			m_playing = clip;
			m_time = frame / clip.frameRate;
		}
	}

	/// <summary>
	/// With no name, whether any clip is playing.
	/// </summary>
	public bool IsPlaying( string name = null )
	{
		return m_playing != null && (name == null || m_playing.name == name);
	}

	/// <summary>
	/// Advances the clip, sends the events it passes, then wraps a looping clip (its events fire
	/// again) or stops a one-shot clip at its end.
	/// </summary>
	void Update()
	{
		exSpriteAnimClip clip = m_playing;
		if ( clip == null )
			return;
		float from = m_time;
		m_time += Time.deltaTime;
		while ( m_playing == clip )
		{
			bool ends = m_time >= clip.length;
			foreach ( exSpriteAnimClip.EventInfo e in clip.eventInfos.ToArray() )
			{
				if ( m_playing == clip && e.time >= from && (e.time < m_time || (ends && e.time <= clip.length)) )
					SendMessage( e.methodName, e.param, SendMessageOptions.DontRequireReceiver );
			}
			if ( !ends || m_playing != clip )
				return;
			if ( !clip.loop || clip.length <= 0 )
			{
				m_playing = null;
				return;
			}
			m_time -= clip.length;
			from = 0;
		}
	}
}
