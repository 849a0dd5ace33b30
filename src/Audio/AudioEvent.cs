using UnityEngine;

using System.Collections.Generic;

namespace Audio
{

    /// <summary>
    /// The audio event contains all the settings for playing a single sound effect.  Since it holds settings for at 
    /// least one clip sound, there is no need to have more than one audio event attached to a gameobject for a single
    /// sound or piece of music.
    /// </summary>
    public class AudioEvent : ScriptableObject
    {
        /// <summary>
        /// Whether event should be considered Music. The default action for 
        /// playing music is to stop all other playing music.
        /// </summary>
        [Tooltip("Determines whether event should be considered Music. The default action for playing music is to stop all other playing music.")]
        public bool IsMusic;
        
        /// <summary>
        /// Whether to loop the event.  Note that this is different from looping clips, which loop within a single sample.
        /// </summary>
        [Tooltip("Event will automatically play next sample when finished. Note that this is different from looping clips, which loop within a single sample. Obviously if any of the samples have looping clips then the sample will never finish, so the event can't loop.")]
        public bool Loop;

        /// <summary>
        /// Picks which sample a play uses. When left null, Play returns an event that never starts
        /// a sample or registers with the manager.
        /// </summary>
        public AudioEventPlaymode PlayMode;

        /// <summary>
        /// Animation curve for controlling volume over time when event starts.
        /// </summary>
        [Tooltip("Adjust volume when event starts.  Event will fade between each sample when looping.")]
        public AnimationCurve FadeIn;
        public bool DoFadeIn;

        /// <summary>
        /// Animation curve for controlling volume over time when event stops.
        /// </summary>
        [Tooltip("Adjust volume when event stops.  Event will fade between each sample when looping.")]
        public AnimationCurve FadeOut;
        public bool DoFadeOut;

        /// <summary>
        /// Each entry pairs a sample with its own volume, pitch and selection parameter, and a
        /// sample may be listed more than once. Play returns null while this list is empty.
        /// </summary>
        public List<EventSample> Samples = new List<EventSample>();


        [System.Serializable]
        public class EventSample
        {
            /// <summary>
            /// Sample to play
            /// </summary>
            [Tooltip("Sample to play")]
            public AudioSample Sample;

            /// <summary>
            /// Volume to play the sample at
            /// </summary>
            [Tooltip("Volume: This is multiplied against the individual clip volumes")]
            [Range(0f, 2f)]
            public float Volume = 1f;

            /// <summary>
            /// Pitch adjust
            /// </summary>
            [Tooltip("Pitch: This is multiplied against the individual clip pitches")]
            [Range(0f,2f)]
            public float Pitch = 1f;

            

            /// <summary>
            /// Parameter which controls selection order.
            /// </summary>
            [Tooltip("Set sample play order: " +
            "<b>Random:</b> The weight with which this sample will be selected. " +
            "<b>Sequential:</b> The number of times this sample will repeat before advancing to the next. " +
            "<b>Parameter:</b> This sample will play if it matches the events current Parameter value.")]
            public int Parameter = 1;


            /// <summary>
            /// Starts every clip of the sample on its own channel. A clip that finds no free or
            /// stealable channel is skipped, so a sample can play with only some of its clips.
            /// </summary>
            public void Play(AudioPlayingEvent audio)
            {
                // Set before any channel is taken so the end time comes from the sample's clips
                // and the event is registered even if every clip is skipped.
                audio.SetPlayingSample(this);

                foreach (var clip in Sample.Clips)
                {
                    AudioManager.AudioChannel channel = AudioManager.Instance.FindFreeChannel(audio.IsMusic, clip.ChannelSelection);
                    if (channel == null)
                    {
                        continue;
                    }

                    // Claiming the channel first is what marks it busy to FindFreeChannel and lets
                    // the playing event recognise the channel as its own when stopping or
                    // updating.
                    channel.Event = audio;
                    channel.PlayTime = 0f;
                    if (clip.Mixer != null)
                    {
                        channel.Source.outputAudioMixerGroup = clip.Mixer;
                    }

                    channel.Source.clip = clip.Clip;
                    // The three multipliers stack, so clip 0.5, sample 2 and event 1 give a source
                    // volume of 1.
                    channel.Source.volume = clip.Volume * Volume * audio.Volume;
                    // Multiplying by the time scale slows or speeds audio with game time, so at
                    // 0.5 a pitch of 1 plays at 0.5. A stopped time scale plays at normal speed.
                    float timeScale = Time.timeScale > 0f ? Time.timeScale : 1f;
                    channel.Source.pitch = clip.Pitch * Pitch * audio.Pitch * timeScale;
                    channel.Source.loop = clip.Loop;
                    // The delay is divided by the same scale, so a 1 second delay at time scale
                    // 0.5 waits 2 seconds.
                    channel.Source.PlayDelayed(clip.Delay / timeScale);

                    audio.AddChannelClipPair(channel, clip);
                }
            }            
        }

        public AudioEvent()
        {
        }


        /// <summary>
        /// Play the audio event using its current settings.
        /// </summary>
        public AudioPlayingEvent Play()
        {
            if (Samples.Count == 0) return null;

            var playingEvent = new AudioPlayingEvent(this);

            // This is a Unity object, so the check also treats a destroyed play mode as missing.
            if (PlayMode != null)
            {
                PlayMode.Play(playingEvent);
            }

            return playingEvent;
        }
    }
}
