// Stand-in for UnityEngine.AudioSource, AudioClip and AudioSettings (engine not present): play state over Time.time, no sound.
namespace UnityEngine
{
    /// <summary>An audio clip: its length from its samples and frequency.</summary>
    public class AudioClip : Object
    {
        /// <summary>Sample frames in the clip.</summary>
        public int samples
        {
            get;
            private set;
        }

        /// <summary>Sample frames a second.</summary>
        public int frequency
        {
            get;
            private set;
        }

        /// <summary>Number of channels.</summary>
        public int channels
        {
            get;
            private set;
        }

        /// <summary>Length in seconds.</summary>
        public float length
        {
            get { return frequency > 0 ? samples / (float)frequency : 0.0f; }
        }

        /// <summary>Creates an empty clip of the given size.</summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            AudioClip clip = new AudioClip();
            clip.name = name;
            clip.samples = lengthSamples;
            clip.channels = channels;
            clip.frequency = frequency;
            return clip;
        }
    }

    /// <summary>
    /// Plays a clip: isPlaying from Play/PlayDelayed until Stop, or until the clip's length (after
    /// the delay) has passed in Time.time when not looping.
    /// </summary>
    public class AudioSource : Behaviour
    {
        private bool m_playing;
        private float m_endTime;
        private float m_volume = 1.0f;
        private float m_pitch = 1.0f;
        private bool m_playOnAwake = true;

        /// <summary>The clip to play.</summary>
        public AudioClip clip
        {
            get;
            set;
        }

        /// <summary>The volume, clamped to 0..1.</summary>
        public float volume
        {
            get { return m_volume; }
            set { m_volume = Mathf.Clamp01(value); }
        }

        /// <summary>The pitch (kept only).</summary>
        public float pitch
        {
            get { return m_pitch; }
            set { m_pitch = value; }
        }

        /// <summary>Whether the clip repeats.</summary>
        public bool loop
        {
            get;
            set;
        }

        /// <summary>Whether the source is muted.</summary>
        public bool mute
        {
            get;
            set;
        }

        /// <summary>Whether the clip would play when the source awakes (kept only).</summary>
        public bool playOnAwake
        {
            get { return m_playOnAwake; }
            set { m_playOnAwake = value; }
        }

        /// <summary>The mixer group the source outputs to.</summary>
        public Audio.AudioMixerGroup outputAudioMixerGroup
        {
            get;
            set;
        }

        /// <summary>Whether the clip is playing (or waiting out its delay).</summary>
        public bool isPlaying
        {
            get
            {
                return m_playing && clip != null && (loop || Time.time < m_endTime);
            }
        }

        /// <summary>Plays the clip from the start.</summary>
        public void Play()
        {
            PlayDelayed(0.0f);
        }

        /// <summary>Plays the clip after delay seconds.</summary>
        public void PlayDelayed(float delay)
        {
            m_playing = true;
            m_endTime = Time.time + delay + (clip != null ? clip.length : 0.0f);
        }

        /// <summary>Stops playing.</summary>
        public void Stop()
        {
            m_playing = false;
        }
    }

    /// <summary>Audio system settings and clock.</summary>
    public static class AudioSettings
    {
        /// <summary>The audio clock in seconds (stand-in: Time.time).</summary>
        public static double dspTime
        {
            get { return Time.time; }
        }
    }
}
