/*
 * Plays the parent event's first sample every time and ignores parameters and restarts, so Parent
 * must be set and hold at least one sample.
 */
using UnityEngine;

namespace Audio
{
    public class AudioEventSimplePlaymode : AudioEventPlaymode
    {
        public AudioEvent Parent;

        public AudioEventSimplePlaymode()
        {
        }

        public AudioEventSimplePlaymode(AudioEvent parent)
        {
            Parent = parent;
        }

        public override void Play(AudioPlayingEvent audio)
        {
            Parent.Samples[0].Play(audio);
        }

        public override void SetParameter(int param)
        {
        }

        public override void Restart()
        {
        }
    }
}
