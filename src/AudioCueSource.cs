/*
 * Plays AudioCue objects for this object, either a cue chosen on spawn or one from m_cues picked
 * by GameObject name or by list index. A cue can also be given directly as a GameObject carrying
 * an AudioCue.
 */
using UnityEngine;
using System.Collections.Generic;

public class AudioCueSource : MonoBehaviour
{
    public AudioCue m_playOnSpawn;
    public List<AudioCue> m_cues = new List<AudioCue>();

    public void AnimSound( Object cueObject )
    {
        // Anything that is not a GameObject with an AudioCue is ignored; this overload plays
        // without passing a transform.
        var go = cueObject as GameObject;
        if ( go )
        {
            var cue = go.GetComponent<AudioCue>();
            if ( cue != null )
            {
                SystemAudio.Play( cue );
            }
        }
    }
    public void AnimSound( string cueName )
    {
        foreach ( var c in m_cues )
        {
            // Only the first cue whose name matches is played.
            if ( c != null && cueName == c.gameObject.name )
            {
                SystemAudio.Play( c, transform );
                break;
            }
        }
    }
    public void AnimSound(int cueIndex)
    {
        // Out-of-range indexes are ignored.
        if (cueIndex >= 0 && cueIndex < m_cues.Count)
        {
            var cue = m_cues[cueIndex];
            if (cue != null)
            {
                SystemAudio.Play(cue, transform);
            }
        }
    }
    void Start()
    {
        if ( m_playOnSpawn )
            SystemAudio.Play( m_playOnSpawn, transform );
    }

    void Update()
    {
    }
}
