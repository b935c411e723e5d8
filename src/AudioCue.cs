using UnityEngine;

/// <summary>
/// A sound cue: put on a cue object, whose AudioSource holds the cue's clip and volume.
/// </summary>
public class AudioCue : MonoBehaviour
{
}
