/*
 * Plays and stops sound effects and music through the shared AudioManager, using either the
 * AudioEvent field or a passed name. Each play method returns early on a null or empty name;
 * otherwise it stores the handle the manager returns in LastPlayedEvent. The stop and reset
 * methods act on that stored handle, or on everything via the manager.
 */
using UnityEngine;

public class AudioTrigger : MonoBehaviour
{
    [AudioEvent(true, true)]
    public string AudioEvent;

    [Tooltip("This will be set to the last triggered audio event")]
    public Audio.IPlayingAudioEvent LastPlayedEvent;

    /// <summary>
    /// Read only by PlayMusic() and PlayMusic(string); the WithFade and WithoutFade variants pass a
    /// fixed true or false instead.
    /// </summary>
    public bool FadeMusic = true;

    public void PlaySFX() {
        if (string.IsNullOrEmpty(AudioEvent))
            return;

        // Each play overwrites LastPlayedEvent, so after two calls only the second handle can be
        // stopped or restarted here.
        LastPlayedEvent = PersistentObjectComponent<AudioManager>.Instance.PlaySFX(AudioEvent);
    }

    /// <summary>
    /// Takes a bool, for example from a toggle, and plays only on true; a false value does nothing.
    /// </summary>
    public void PlaySFXOnTrue(bool toggle) {
        if (!toggle)
            return;

        if (string.IsNullOrEmpty(AudioEvent))
            return;

        LastPlayedEvent = PersistentObjectComponent<AudioManager>.Instance.PlaySFX(AudioEvent);
    }

    public void PlaySFX(string audio) {
        if (string.IsNullOrEmpty(audio))
            return;

        LastPlayedEvent = PersistentObjectComponent<AudioManager>.Instance.PlaySFX(audio);
    }

    public void PlayMusic() {
        if (string.IsNullOrEmpty(AudioEvent))
            return;

        // Every music call here passes false as the third argument.
        LastPlayedEvent = PersistentObjectComponent<AudioManager>.Instance.PlayMusic(AudioEvent, FadeMusic, false);
    }

    public void PlayMusicWithFade() {
        if (string.IsNullOrEmpty(AudioEvent))
            return;

        LastPlayedEvent = PersistentObjectComponent<AudioManager>.Instance.PlayMusic(AudioEvent, true, false);
    }

    public void PlayMusicWithoutFade() {
        if (string.IsNullOrEmpty(AudioEvent))
            return;

        LastPlayedEvent = PersistentObjectComponent<AudioManager>.Instance.PlayMusic(AudioEvent, false, false);
    }

    public void PlayMusic(string audio) {
        if (string.IsNullOrEmpty(audio))
            return;

        LastPlayedEvent = PersistentObjectComponent<AudioManager>.Instance.PlayMusic(audio, FadeMusic, false);
    }

    public void PlayMusicWithFade(string audio) {
        if (string.IsNullOrEmpty(audio))
            return;

        LastPlayedEvent = PersistentObjectComponent<AudioManager>.Instance.PlayMusic(audio, true, false);
    }

    public void PlayMusicWithoutFade(string audio) {
        if (string.IsNullOrEmpty(audio))
            return;

        LastPlayedEvent = PersistentObjectComponent<AudioManager>.Instance.PlayMusic(audio, false, false);
    }

    /// <summary>
    /// StopSFX and StopMusic act the same way: each stops whatever LastPlayedEvent holds. That may
    /// be music if a music method played last, and nothing happens if nothing has played yet.
    /// </summary>
    public void StopSFX() {
        if (LastPlayedEvent != null)
            LastPlayedEvent.Stop(false);
    }

    /// <summary>
    /// Goes through the manager rather than LastPlayedEvent, so the stored handle is left as it
    /// was.
    /// </summary>
    public void StopAllSFX() {
        PersistentObjectComponent<AudioManager>.Instance.StopAllSFX(false);
    }

    public void StopMusic() {
        if (LastPlayedEvent != null)
            LastPlayedEvent.Stop(false);
    }

    public void StopAllMusic() {
        PersistentObjectComponent<AudioManager>.Instance.StopAllMusic(false);
    }

    /// <summary>
    /// Restarts the most recent handle in place; with nothing played yet the call does nothing.
    /// </summary>
    public void ResetEvent() {
        if (LastPlayedEvent != null)
            LastPlayedEvent.Restart();
    }
}
