using UnityEngine;

/// <summary>
/// Plays sound cues once and music on one looping source; kept across levels like SystemMain.
/// </summary>
public class SystemAudio : Singleton<SystemAudio>
{
	AudioSource		m_music;



	void Awake()
	{
		DontDestroyOnLoad( this );
		m_music = gameObject.AddComponent<AudioSource>();
		m_music.loop = true;
	}

	public static void Play( AudioCue cue )
	{
		Play( cue, Get.transform );
	}

	public static void Play( AudioCue cue, Transform transform )
	{
		AudioSource.PlayClipAtPoint( cue.audio.clip, transform.position, cue.audio.volume );
	}

	/// <summary>
	/// The new music replaces whatever played before.
	/// </summary>
	public static void PlayMusic( AudioCue cue )
	{
		AudioSource music = Get.m_music;
		music.Stop();
		music.clip = cue.audio.clip;
		music.volume = cue.audio.volume;
		music.Play();
	}
}
