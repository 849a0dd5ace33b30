// Stand-in for the legacy UnityEngine.Animation, AnimationState, AnimationClip and QueueMode (engine not present): clips by name and the one playing; nothing is sampled.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>How PlayQueued queues a clip.</summary>
    public enum QueueMode
    {
        /// <summary>After the others end.</summary>
        CompleteOthers = 0,
        /// <summary>At once.</summary>
        PlayNow = 2
    }

    /// <summary>An animation clip; only its length is kept.</summary>
    public class AnimationClip : Object
    {
        /// <summary>Length in seconds (stand-in: settable, as the clip asset would give it).</summary>
        public float length
        {
            get;
            set;
        }
    }

    /// <summary>A clip of an Animation under a name.</summary>
    [System.Serializable]
    public class AnimationState
    {
        /// <summary>Creates the state of a clip under a name.</summary>
        public AnimationState(AnimationClip clip, string name)
        {
            this.clip = clip;
            this.name = name;
        }

        /// <summary>The clip.</summary>
        public AnimationClip clip
        {
            get;
            private set;
        }

        /// <summary>The name the clip is known by.</summary>
        public string name
        {
            get;
            private set;
        }
    }

    /// <summary>Legacy animation component: its clips by name and the one playing, with a queue.</summary>
    public class Animation : Behaviour
    {
        private readonly List<AnimationState> m_states = new List<AnimationState>();
        private readonly List<string> m_queue = new List<string>();
        private string m_playing;

        /// <summary>Adds a clip under a name.</summary>
        public void AddClip(AnimationClip clip, string newName)
        {
            m_states.RemoveAll(s => s.name == newName);
            m_states.Add(new AnimationState(clip, newName));
        }

        /// <summary>The state of the named clip, or null.</summary>
        public AnimationState this[string name]
        {
            get { return m_states.Find(s => s.name == name); }
        }

        /// <summary>Plays the named clip, clearing the queue; false when it has no such clip.</summary>
        public bool Play(string animation)
        {
            if (this[animation] == null)
            {
                return false;
            }
            m_playing = animation;
            m_queue.Clear();
            return true;
        }

        /// <summary>Queues the named clip after the others.</summary>
        public AnimationState PlayQueued(string animation)
        {
            return PlayQueued(animation, QueueMode.CompleteOthers);
        }

        /// <summary>Queues the named clip (PlayNow, or nothing playing: starts it at once); null when it has no such clip.</summary>
        public AnimationState PlayQueued(string animation, QueueMode queue)
        {
            AnimationState state = this[animation];
            if (state == null)
            {
                return null;
            }
            if (queue == QueueMode.PlayNow || m_playing == null)
            {
                m_playing = animation;
            }
            else
            {
                m_queue.Add(animation);
            }
            return state;
        }

        /// <summary>Whether the named clip is playing or queued.</summary>
        public bool IsPlaying(string name)
        {
            return m_playing == name || m_queue.Contains(name);
        }

        /// <summary>Stops every clip and clears the queue.</summary>
        public void Stop()
        {
            m_playing = null;
            m_queue.Clear();
        }
    }
}
