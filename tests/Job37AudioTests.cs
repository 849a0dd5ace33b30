/*
 * Plays audio events through the persistent AudioManager and checks their channels, then checks
 * that music mute and SFX volume survive a save and restart. Event names put a library prefix and
 * a colon before the path. AudioTrigger keeps the last event it played, and that becomes null for
 * a name no library holds. The settings test wires listeners on a toggle and a slider while their
 * object is inactive, so activating it loads the stored values into both controls.
 */
using System.Linq;
using Audio;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Job 37: audio events found in the loaded libraries and played on channels; mute and volume kept.
    /// </summary>
    [Collection("Engine")]
    public class Job37AudioTests
    {
        [Fact]
        public void EventsPlayOnChannels()
        {
            Assert.True(Harness.Boot());
            AudioManager audio = PersistentObjectComponent<AudioManager>.Instance;
            AudioTrigger trigger = new GameObject("Button").AddComponent<AudioTrigger>();
            trigger.AudioEvent = "GlobalAudio:SFX/UI/General/Currency Gain";

            trigger.PlaySFX();
            AudioPlayingEvent sfx = (AudioPlayingEvent)trigger.LastPlayedEvent;
            Assert.True(sfx.IsPlaying);
            // Single fails unless exactly one SFX channel holds the event, and that channel's
            // source must be playing.
            Assert.True(audio.SFXChannels.Single(c => c.Event == sfx).Source.isPlaying);

            trigger.PlayMusic("GlobalAudio:Music/Main Theme");
            AudioPlayingEvent music = (AudioPlayingEvent)trigger.LastPlayedEvent;
            Assert.True(music.IsMusic);
            Assert.Single(audio.MusicChannels, c => c.Event == music);

            // A name no library holds plays nothing.
            trigger.PlaySFX("GlobalAudio:SFX/None");
            // LastPlayedEvent is replaced by null, so a failed lookup does not leave the earlier
            // music event in place.
            Assert.Null(trigger.LastPlayedEvent);

            // An animator state's sound, by its global path in any loaded library.
            AnimStateSFX template = ScriptableObject.CreateInstance<AnimStateSFX>();
            // This path has no library prefix, so it is looked up in any loaded library.
            template.AudioEvent = "SFX/UI/General/Currency Spend";
            AnimStateSFX state = Object.Instantiate(template);
            GameObject monster = new GameObject("Monster");
            AnimPersistSFX persist = monster.AddComponent<AnimPersistSFX>();
            // The animator goes on the same object as AnimPersistSFX, which is where the state's
            // playing sound is kept.
            state.OnStateEnter(monster.AddComponent<Animator>(), default(AnimatorStateInfo), 0);
            // The event asset found for this path is named CurrencySpend.
            Assert.Equal("CurrencySpend", ((AudioPlayingEvent)persist.AnimStatePlayingSFX).Event.name);
            Assert.True(audio.SFXChannels.Single(c => c.Event == persist.AnimStatePlayingSFX).Source.isPlaying);
        }

        [Fact]
        public void MuteAndVolumeKeptAcrossRestart()
        {
            Assert.True(Harness.Boot());
            GameObject options = new GameObject("Options");
            // The object stays inactive while the controls are assigned, so activation reads the
            // stored settings into them: unmuted, and full SFX volume by default.
            options.SetActive(false);
            AudioSettingsTrigger settings = options.AddComponent<AudioSettingsTrigger>();
            settings.MusicMute = new GameObject("MusicMute").AddComponent<Toggle>();
            // Persistent listeners send the control changes to the settings methods when isOn and
            // value are set below.
            settings.MusicMute.onValueChanged.AddPersistentListener(settings.OnMusicMuteChanged);
            settings.SFXVolume = new GameObject("SFXVolume").AddComponent<Slider>();
            settings.SFXVolume.onValueChanged.AddPersistentListener(settings.OnSFXVolumeChanged);
            options.SetActive(true);
            Assert.False(settings.MusicMute.isOn);
            Assert.Equal(1f, settings.SFXVolume.value);

            settings.MusicMute.isOn = true;
            settings.SFXVolume.value = 0.25f;
            AudioManager audio = PersistentObjectComponent<AudioManager>.Instance;
            Assert.All(audio.MusicChannels, c => Assert.True(c.Source.mute));
            // Muting the music sets MusicVolume to 0 and mutes the source of every music channel.
            Assert.Equal(0f, audio.MusicVolume);

            // Saving before the restart keeps the new settings, so after it the mute and the 0.25
            // volume are read back.
            Profile.PlayerProfile.Save();
            Assert.True(Harness.Restart());

            audio = PersistentObjectComponent<AudioManager>.Instance;
            Assert.True(audio.MuteMusic);
            Assert.Equal(0.25f, audio.SFXVolume);
            Assert.All(audio.MusicChannels, c => Assert.True(c.Source.mute));
        }
    }
}
