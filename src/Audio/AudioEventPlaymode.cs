/*
 * Base play mode with empty Play, SetParameter and Restart; subclasses override them to choose
 * which sample of an event plays.
 */
using UnityEngine;

namespace Audio
{
    public class AudioEventPlaymode : ScriptableObject
    {
        

        public AudioEventPlaymode()
        {

        }

        public virtual void Play(AudioPlayingEvent audio)
        {
            
        }

        public virtual void SetParameter(int param)
        {
            
        }

        public virtual void Restart()
        {
            
        }
    }
}
