/*
 * Plays the first of the parent event's samples whose Parameter equals the stored Parameter; with
 * no match the playing event gets a null sample, which clears IsPlaying and queues its removal
 * from the manager.
 */
using UnityEngine;

namespace Audio
{
    /// <summary>
    /// Play mode that selects which sample to play according to the value of Parameter
    /// </summary>
    public class AudioEventParameterPlaymode : AudioEventPlaymode
    {
        public AudioEvent Parent;
        /// <summary>
        /// Current event parameter
        /// </summary>
        [Tooltip("Initial value parameter takes in order to select sample to play")]
        public int Parameter;

        public AudioEventParameterPlaymode()
        {

        }

        public AudioEventParameterPlaymode(AudioEvent parent)
        {
            Parent = parent;
        }

        public override void Play(AudioPlayingEvent audio)
        {
            foreach (var sample in Parent.Samples)
            {
                if (sample.Parameter == Parameter)
                {
                    sample.Play(audio);
                    return;
                }
            }

            audio.SetPlayingSample(null);
        }

        public override void SetParameter(int param)
        {
            Parameter = param;
        }

        public override void Restart()
        {
            // Resets to 0, not to the serialized value, so the next play picks a sample whose
            // Parameter is 0.
            Parameter = 0;
        }
    }
}
