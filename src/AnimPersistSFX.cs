/*
 * Holds the sound most recently started by an AnimStateSFX on this Animator's object.
 */
using UnityEngine;

public class AnimPersistSFX : MonoBehaviour
{
    public Audio.IPlayingAudioEvent AnimStatePlayingSFX;
}
