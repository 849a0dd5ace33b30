// Stand-in for UnityEngine.MonoBehaviour (engine not present): the game's scripts; coroutines and Invoke timers run by the Engine frame loop.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Base of the game's scripts. The engine sends Awake, OnEnable, Start, Update... by name.</summary>
    public class MonoBehaviour : Behaviour
    {
        private sealed class InvokeTimer
        {
            public MonoBehaviour Target;
            public string Method;
            public float Time;
            public int Frame;
        }

        private static readonly List<InvokeTimer> s_invokes = new List<InvokeTimer>();

        internal bool m_awoken;
        internal bool m_started;
        internal bool m_live;

        /// <summary>Starts a coroutine: it runs at once up to its first yield, then the frame loop resumes it.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (m_gameObject == null || !m_gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            return Coroutines.Start(this, routine);
        }

        /// <summary>Stops the running coroutine made from that iterator method name.</summary>
        public void StopCoroutine(string methodName)
        {
            Coroutines.Stop(this, methodName);
        }

        /// <summary>Stops the coroutine running that iterator.</summary>
        public void StopCoroutine(IEnumerator routine)
        {
            Coroutines.Stop(this, routine);
        }

        /// <summary>Stops the coroutine.</summary>
        public void StopCoroutine(Coroutine routine)
        {
            Coroutines.Stop(routine);
        }

        /// <summary>Stops every coroutine of this behaviour.</summary>
        public void StopAllCoroutines()
        {
            Coroutines.StopAll(this);
        }

        /// <summary>Calls the method of that name (no arguments) after time seconds of game time.</summary>
        public void Invoke(string methodName, float time)
        {
            s_invokes.Add(new InvokeTimer { Target = this, Method = methodName, Time = UnityEngine.Time.time + time, Frame = Engine.FrameCount });
        }

        /// <summary>Cancels every pending Invoke of this behaviour.</summary>
        public void CancelInvoke()
        {
            s_invokes.RemoveAll(i => ReferenceEquals(i.Target, this));
        }

        /// <summary>Cancels the pending Invokes of that method name.</summary>
        public void CancelInvoke(string methodName)
        {
            s_invokes.RemoveAll(i => ReferenceEquals(i.Target, this) && i.Method == methodName);
        }

        internal static void RunInvokes()
        {
            foreach (InvokeTimer timer in s_invokes.ToArray())
            {
                if (!s_invokes.Contains(timer))
                {
                    continue;
                }
                if (timer.Target == null)
                {
                    s_invokes.Remove(timer);
                    continue;
                }
                if (timer.Frame >= Engine.FrameCount || UnityEngine.Time.time < timer.Time)
                {
                    continue;
                }
                s_invokes.Remove(timer);
                MethodInfo method = Engine.FindMethod(timer.Target.GetType(), timer.Method, 0);
                if (method == null)
                {
                    Debug.LogError("Trying to Invoke method: " + timer.Target.GetType().Name + "." + timer.Method + " couldn't be called.");
                    continue;
                }
                Engine.Call(timer.Target, method, null);
            }
        }

        internal static void ClearInvokes()
        {
            s_invokes.Clear();
        }
    }
}
