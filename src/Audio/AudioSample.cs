using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Audio;

namespace Audio
{
    /// <summary>
    /// Represents all the settings for playing a single sample, for example in a shotgun event, individual samples would
    /// be used for a different guns.  Which sample is selected depends on the event playmode.  The reasoning for splitting samples
    /// and events is that each sample can have numerous social clips all adding together and going through the same fade playing.
    /// </summary>
    public class AudioSample : ScriptableObject
    {
        /// <summary>
        /// One clip layered into a sample. All clips of a sample start together and share the
        /// event's fades.
        /// </summary>
        [Serializable]
        public class SampleClip
        {
            /// <summary>
            /// Clip to play
            /// </summary>
            [Tooltip("The clip to play")]
            public AudioClip Clip;

            /// <summary>
            /// Allow other mixers to be defined, usually useful for clips belonging to resident / streamed samples, to allow decibel control
            /// </summary>
            [Tooltip("Override AudioMixerGroup to use - by default it will use the appropriate master SFX or Music mixer")]
            public AudioMixerGroup Mixer;

            /// <summary>
            /// How the channel should be selected for each clip. 
            /// </summary>
            [Tooltip("Which channel to use to play: " +
            "<b>FreeOnly:</b> If there is a free channel use it, otherwise don't play. " +
            "<b>StealOldest:</b> If there is a free channel use it, otherwise stop the clip that was played earliest and use that channel. " +
            "<b>StealQuietest:</b> If there is a free channel use it, otherwise stop the clip that has the lowest overall volume (including fades etc.) and use that channel.")]
            public ChannelSelection ChannelSelection;


            /// <summary>
            /// Whether to set the clip to loop
            /// </summary>
            [Tooltip("Loop clip.  This prevents events from looping, as the clip will never stop")]
            public bool Loop;

            /// <summary>
            /// Allow setting an initial delay
            /// </summary>
            [Tooltip("Add a delay before playing")]
            public float Delay;

            /// <summary>
            /// Volume to play the clip at
            /// </summary>
            [Tooltip("Volume: This is multiplied with any event specific volume")]
            [Range(0f, 2f)]
            public float Volume = 1f;

            /// <summary>
            /// Pitch adjust
            /// </summary>
            [Tooltip("Pitch: This is multiplied with any event specific pitch")]
            [Range(0f, 2f)]
            public float Pitch = 1f;
        }

        /// <summary>
        /// Every clip is started in list order, each on its own channel, and an empty list produces
        /// a sample that plays nothing.
        /// </summary>
        public List<SampleClip> Clips = new List<SampleClip>();

        public AudioSample()
        {
        }
    }
}
