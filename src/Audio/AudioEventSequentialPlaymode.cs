using UnityEngine;

namespace Audio
{
    /// <summary>
    /// Play mode which cycles through samples in order, with weight defining how many times each sample should play in sequence.
    /// </summary>
    public class AudioEventSequentialPlaymode : AudioEventPlaymode
    {
        public AudioEvent Parent;
        /// <summary>
        /// Cycle will loop back to the first sample once sequence completes, otherwise continue to repeat last
        /// sample of sequence
        /// </summary>
        [Tooltip("Cycle will loop back to the first sample once sequence completes, otherwise continue to repeat last sample of sequence")]
        public bool Cycle;
        
        private int m_currentIndex;

        public AudioEventSequentialPlaymode()
        {

        }

        public AudioEventSequentialPlaymode(AudioEvent parent)
        {
            Parent = parent;
        }

        public override void Play(AudioPlayingEvent audio)
        {
            // The counts are running totals of the repeat counts. For example, repeats 2, 1, 3
            // give totals 2, 3, 6.
            int[] counts = new int[Parent.Samples.Count];
            for (int i = 0; i < counts.Length; i++)
            {
                counts[i] = Parent.Samples[i].Parameter;
                if (i > 0)
                {
                    counts[i] += counts[i-1];
                }
            }
            int index = 0;
            // Finds the first sample whose running total exceeds the step. With totals 2, 3, 6,
            // steps 0-1 play sample 0, step 2 plays sample 1 and steps 3-5 play sample 2.
            for (int j = 0; j <= m_currentIndex; j++)
            {
                for (; index < counts.Length && j >= counts[index]; index++) {}
            }
            // The clamp keeps a step past the last total on the last sample, which is how a
            // non-cycling sequence keeps repeating it.
            index = Mathf.Clamp(index, 0, Parent.Samples.Count - 1);

            Parent.Samples[index].Play(audio);
            m_currentIndex++;
            if (m_currentIndex >= counts[counts.Length - 1])
            {
                // Without Cycle the step stays at the total, so every later play clamps to the
                // last sample.
                m_currentIndex = Cycle ? 0 : counts[counts.Length - 1];
            }
        }

        /// <summary>
        /// Jumps straight to a step in the sequence, counted in plays rather than samples.
        /// </summary>
        public override void SetParameter(int param)
        {
            m_currentIndex = param;
        }

        public override void Restart()
        {
            m_currentIndex = 0;
        }
    }
}
