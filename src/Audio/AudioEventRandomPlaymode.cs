using UnityEngine;

namespace Audio
{
    /// <summary>
    /// Play mode which selects sample to play randomly.
    /// </summary>
    public class AudioEventRandomPlaymode : AudioEventPlaymode
    {
        public AudioEvent Parent;
        /// <summary>
        /// Avoid playing the same sample twice in a row
        /// </summary>
        [Tooltip("No Repeats will not play the same sample consecutively.")]
        public bool NoRepeats;

        private int m_lastSample = -1;

        public AudioEventRandomPlaymode()
        {

        }

        public AudioEventRandomPlaymode(AudioEvent parent)
        {
            Parent = parent;
        }

        /// <summary>
        /// Each sample's Parameter is used as its weight, so weights of 1, 3 give the second sample
        /// three times the first's chance.
        /// </summary>
        public override void Play(AudioPlayingEvent audio)
        {
            int[] weights = new int[Parent.Samples.Count];
            for (int i = 0; i < weights.Length; i++)
            {
                weights[i] = Parent.Samples[i].Parameter;
            }

            int index = RandomUtility.WeightedRandom(weights);

            // avoid playing the same sample twice in a row
            if (NoRepeats && index == m_lastSample)
            {
                // When a repeat is drawn, playback moves on to the next index and wraps around, so
                // with three samples a repeat of 2 plays 0. A single sample still repeats.
                index = (index + 1) % Parent.Samples.Count;
            }

            m_lastSample = index;
            Parent.Samples[index].Play(audio);
        }

        /// <summary>
        /// Here the parameter is the index treated as last played, so the next random draw will
        /// step past that sample.
        /// </summary>
        public override void SetParameter(int param)
        {
            m_lastSample = param;
        }

        public override void Restart()
        {
            m_lastSample = -1;
        }
    }
}
