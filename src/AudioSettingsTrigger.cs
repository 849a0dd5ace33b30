/*
 * Keeps four optional UI controls, two mute toggles and two volume sliders, in step with the
 * matching settings on the shared AudioManager instance. On enable, each assigned control is
 * loaded from the manager's current value. That write sits between calls that disable and then
 * re-enable the control's onValueChanged listeners. The four public handlers copy a passed value
 * straight into the matching manager setting.
 */
using UnityEngine;
using UnityEngine.UI;

public class AudioSettingsTrigger : MonoBehaviour
{
    /// <summary>
    /// Any of these four may be left unassigned; every use below checks for null and skips that
    /// control.
    /// </summary>
    public Toggle SFXMute;
    public Toggle MusicMute;
    public Slider SFXVolume;
    public Slider MusicVolume;

    /// <summary>
    /// The three passes run in order: all four controls' listeners go to DisableEventListeners,
    /// then values are copied from the manager, then listeners go to EnableEventListeners.
    /// Reordering would put the value writes outside the disabled window.
    /// </summary>
    private void OnEnable() {
        if (SFXMute != null) {
            Utilities.DisableEventListeners(SFXMute.onValueChanged);
        }
        if (MusicMute != null) {
            Utilities.DisableEventListeners(MusicMute.onValueChanged);
        }
        if (SFXVolume != null) {
            Utilities.DisableEventListeners(SFXVolume.onValueChanged);
        }
        if (MusicVolume != null) {
            Utilities.DisableEventListeners(MusicVolume.onValueChanged);
        }
        if (SFXMute != null) {
            SFXMute.isOn = PersistentObjectComponent<AudioManager>.Instance.MuteSFX;
        }
        if (MusicMute != null) {
            MusicMute.isOn = PersistentObjectComponent<AudioManager>.Instance.MuteMusic;
        }
        if (SFXVolume != null) {
            SFXVolume.value = PersistentObjectComponent<AudioManager>.Instance.SFXVolume;
        }
        if (MusicVolume != null) {
            MusicVolume.value = PersistentObjectComponent<AudioManager>.Instance.MusicVolume;
        }
        if (SFXMute != null) {
            Utilities.EnableEventListeners(SFXMute.onValueChanged);
        }
        if (MusicMute != null) {
            Utilities.EnableEventListeners(MusicMute.onValueChanged);
        }
        if (SFXVolume != null) {
            Utilities.EnableEventListeners(SFXVolume.onValueChanged);
        }
        if (MusicVolume != null) {
            Utilities.EnableEventListeners(MusicVolume.onValueChanged);
        }
    }

    /// <summary>
    /// Each handler writes through to the manager at once, with no range check or batching, so a
    /// slider drag sets the volume on every call.
    /// </summary>
    public void OnSFXMuteChanged(bool setting) {
        PersistentObjectComponent<AudioManager>.Instance.MuteSFX = setting;
    }

    public void OnMusicMuteChanged(bool setting) {
        PersistentObjectComponent<AudioManager>.Instance.MuteMusic = setting;
    }

    public void OnSFXVolumeChanged(float setting) {
        PersistentObjectComponent<AudioManager>.Instance.SFXVolume = setting;
    }

    public void OnMusicVolumeChanged(float setting) {
        PersistentObjectComponent<AudioManager>.Instance.MusicVolume = setting;
    }
}
