using UnityEngine;
using System.Collections.Generic;

namespace Audio
{

    /// <summary>
    /// An audio event when played which stores all the play time and fade information.  Each sample in an event can play numerous
    /// clips which all finish at different times, the event isn't finished until all samples have finished.
    /// </summary>
    public class AudioPlayingEvent : IPlayingAudioEvent
    {
        private struct ChannelClipPair
        {
            public AudioManager.AudioChannel Channel;
            public AudioSample.SampleClip Clip;
        }

        /// <summary>
        /// Audio event reference
        /// </summary>
        public AudioEvent Event { get; private set; }

        /// <summary>
        /// Passed from audio event for convenience
        /// </summary>
        public bool IsMusic { get { return Event.IsMusic; } }



        /// <summary>
        /// Volume multiplier applied to all channels of the event
        /// </summary>
        public float Volume { get { return m_fVolume; } set { m_fVolume = value; m_volIsDirty = true; UpdateChannels(); } }
        /// <summary>
        /// Starts dirty so the first channel update applies the volume and pitch.
        /// </summary>
        private bool m_volIsDirty = true;
        private float m_fVolume = 1.0f;
        

        /// <summary>
        /// Pitch multiplier applied to all channels of the event
        /// </summary>
        public float Pitch {
            get { return m_fPitch; } 
            set
            {
                m_fPitch = value; 
                m_pitchIsDirty = true;
                UpdateChannels();
            }
        }
        private bool m_pitchIsDirty = true;
        private float m_fPitch = 1.0f;

        /// <summary>
        /// How long the event has been playing
        /// </summary>
        public float PlayTime { get; private set; }

        /// <summary>
        /// When the event should end (according to the clips being played)
        /// </summary>
        public float EndTime { get; private set; }

        /// <summary>
        /// Whether event is still playing
        /// </summary>
        public bool IsPlaying { get; private set; }


        

        private float m_fadeInLength = 0.0f;
        private float m_fadeOutLength = 0.0f;
        
        
        /// <summary>
        /// Current volume modifier determined by fades
        /// </summary>
        private float m_fFadeVol = 1.0f;

        /// <summary>
        /// Timestamp for when sound started playing, useful, since it represents true dsptime, whereas Time isn't incremented in sync
        /// with the dsptime.
        /// </summary>
        private float m_fStartTime;

        /// <summary>
        /// Keep track separately for use when tracking lag spikes
        /// </summary>
        private float m_timeScale;

        /// <summary>
        /// Whether event is stopping, only changes to false again, if Play is called again
        /// </summary>
        private bool m_isStopping;

        /// <summary>
        /// Store non progress status
        /// </summary>
        private bool m_isLooping;


        /// <summary>
        /// Currenty sample being played
        /// </summary>
        private AudioEvent.EventSample m_sample;

        /// <summary>
        /// Pairs of the channels this event claimed. A channel only counts as this event's while
        /// its Event still refers back to this event.
        /// </summary>
        private List<ChannelClipPair> m_playingClips = new List<ChannelClipPair>();

        /// <summary>
        /// Initial construct, which sets up timing information
        /// </summary>
        /// <param name="audioEvent">A reference to the audio event which this object is playing</param>
        public AudioPlayingEvent(AudioEvent audioEvent)
        {
            Event = audioEvent;

            if (Event.DoFadeIn)
            {
                m_fFadeVol = Event.FadeIn.Evaluate(0);
                // The fade lengths are the times of each curve's last key, so a curve ending at
                // key time 2 fades over 2 seconds. An empty curve throws here.
                m_fadeInLength = Event.FadeIn.keys[Event.FadeIn.length - 1].time;
            }
            if (Event.DoFadeOut)
            {
                m_fadeOutLength = Event.FadeOut.keys[Event.FadeOut.length - 1].time;
            }
        }

        /// <summary>
        /// Restarts timing from the DSP clock. EndTime is the longest delay plus clip length, or -1
        /// when any clip loops. A null sample ends and unregisters the event.
        /// </summary>
        public void SetPlayingSample(AudioEvent.EventSample sample)
        {
            m_fStartTime = (float)AudioSettings.dspTime;
            // A stopped time scale counts as normal speed, as in AudioEvent's Play.
            m_timeScale = Time.timeScale > 0f ? Time.timeScale : 1f;
            EndTime = 0;

            m_sample = sample;
            if (m_sample != null)
            {
                // determine end time
                foreach (var clip in sample.Sample.Clips)
                {
                    if (clip.Loop)
                    {
                        EndTime = -1;
                        break;
                    }
                    else
                    {
                        // For example, a 0.5 second delay with a 2 second clip gives an end at 2.5
                        // seconds.
                        EndTime = Mathf.Max(EndTime, clip.Delay + clip.Clip.length);
                    }
                }
                IsPlaying = true;
                AudioManager.Instance.AddPlayingEvent(this);
            }
            else
            {
                IsPlaying = false;
                AudioManager.Instance.RemovePlayingEvent(this);
            }
        }

        public void AddChannelClipPair(AudioManager.AudioChannel channel, AudioSample.SampleClip clip)
        {
            var pair = new ChannelClipPair();
            pair.Channel = channel;
            pair.Clip = clip;
            m_playingClips.Add(pair);
        }

        /// <summary>
        /// Play the audio event
        /// </summary>
        /// <param name="continuePrevious">keep playing without restarting if already playing</param>
        public void Play(bool continuePrevious = false)
        {
            // Calling again while the event is already playing is ignored only when
            // continuePrevious is set.
            if (continuePrevious && IsPlaying) return;

            PlayTime = 0;
            IsPlaying = true;
            m_isStopping = false;

            m_playingClips.Clear();

            // Continuing replays the same sample, and otherwise the play mode picks a new one.
            if (continuePrevious && m_sample != null)
            {
                m_sample.Play(this);
            }
            else
            {
                Event.PlayMode.Play(this);
            }
        }

        public void Restart()
        {
            Event.PlayMode.Restart();
        }

        /// <summary>
        /// Immediately stop all audio, and set the event to no longer be playing
        /// </summary>
        public void Stop(bool immediate = false)
        {
            // Clearing the looping flag lets a later replay fade in again.
            m_isLooping = false;
            m_isStopping = true;

            // Fading only shortens the end time, so audio goes on until Update reaches it. A
            // looping clip (EndTime -1) gets an end one fade length from now.
            if (!immediate && Event.DoFadeOut)
            {
                if (EndTime > 0)
                {
                    EndTime = Mathf.Min(EndTime, PlayTime + m_fadeOutLength);
                }
                else
                {
                    EndTime = PlayTime + m_fadeOutLength;
                }
            }
            else
            {
                IsPlaying = false;
                foreach (var pair in m_playingClips)
                {
                    // Only channels this event still owns are touched, so a channel that has since
                    // been stolen keeps its new sound.
                    if (pair.Channel.Event == this)
                    {
                        pair.Channel.Source.Stop();
                        pair.Channel.Source.clip = null;
                        pair.Channel.Event = null;
                    }
                }
                m_playingClips.Clear();
                AudioManager.Instance.RemovePlayingEvent(this);
            }
        }

        /// <summary>
        /// Update progress through event, check timing
        /// 
        /// NOTE: AudioEvents won't work with Time, since Time will be in seconds, which is only useful for X axis of animation.
        /// If we want to match up fade durations to Y axis as well, we need to use DSPTime, which is 0-1 unit. The Y value doesn't
        /// really need to be updated that often anyway
        /// </summary>
        public void Update()
        {
            if (!IsPlaying) return;

            PlayTime = (float)AudioSettings.dspTime - m_fStartTime;

            // to deal with spikes in lag skewing the idea of fade lengths, we can actually use time scale, since the spike
            // will be immediately reduced back to normal afterwards, and we can just make sure the audio catches up. This is
            // because the synchronisation of the audio with time is more tolerable than the fade of the sample over a period
            // of time that doesn't reflect what the player would notice
            PlayTime = PlayTime * m_timeScale;

            // Check whether fade is still in fade in period or not (stop it from fading again as it loops round once, as the fade
            // progress won't be reset)
            if (Event.DoFadeIn && (PlayTime) < m_fadeInLength && !m_isLooping)
            {
                m_fFadeVol = Event.FadeIn.Evaluate(PlayTime);
                m_volIsDirty = true;
            }
            // Likewise for fade out
            else if (Event.DoFadeOut && EndTime > 0 && PlayTime > EndTime - m_fadeOutLength
                && (!Event.Loop || m_isStopping))
            {
                // The curve is evaluated from 0 at the start of the fade. With an end at 5 and a 2
                // second fade, time 4 reads the curve at 1.
                m_fFadeVol = Event.FadeOut.Evaluate(PlayTime + m_fadeOutLength - EndTime);
                m_volIsDirty = true;
            }
            else if (m_fFadeVol != 1.0f)
            {
                m_fFadeVol = 1.0f;
                m_volIsDirty = true;
            }

            // Check whether event should now end (EndTime will be -1 if any of the clips are set to loop)
            if (PlayTime > EndTime && EndTime > 0)
            {
                bool moreClipsAreAlreadyBeingPlayed = false;

                foreach (var pair in m_playingClips)
                {
                    if (pair.Channel.Event == this)
                    {
                        // Sources are stopped only when stopping. On a natural end, a source still
                        // playing, such as one delayed after PlayDelayed, keeps the event alive.
                        if (m_isStopping)
                            pair.Channel.Source.Stop();

                        if (pair.Channel.Source.isPlaying)
                        {
                            moreClipsAreAlreadyBeingPlayed = true;
                        }
                        else
                        {
                            pair.Channel.Event = null;
                        }
                    }
                }

                if (moreClipsAreAlreadyBeingPlayed == false)
                {
                    m_playingClips.Clear();
                    if (Event.Loop && !m_isStopping)
                    {
                        m_isLooping = true;
                        // Replaying resets PlayTime and picks the next sample through the play
                        // mode. m_isLooping stops the fade in from repeating.
                        Play(false);
                    }
                    else
                    {
                        IsPlaying = false;
                        AudioManager.Instance.RemovePlayingEvent(this);
                        return;
                    }
                }
            }
            
            UpdateChannels();
        }

        void UpdateChannels()
        {
            foreach (ChannelClipPair pair in m_playingClips)
            {
                // A stolen channel is skipped, and the pairs after it still update.
                if (pair.Channel.Event != this) continue;

                pair.Channel.PlayTime = PlayTime;
                if (m_volIsDirty)
                {
                    // The dirty flags limit source writes to frames where a fade or multiplier
                    // actually changed.
                    pair.Channel.Source.volume = m_fVolume * m_fFadeVol * m_sample.Volume * pair.Clip.Volume;
                }
                if (m_pitchIsDirty)
                {
                    pair.Channel.Source.pitch = m_fPitch * m_sample.Pitch * pair.Clip.Pitch * m_timeScale;
                }
            }
            m_volIsDirty = false;
            m_pitchIsDirty = false;
        }


    }
}
