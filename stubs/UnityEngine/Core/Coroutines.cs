// Stand-in for Unity's coroutine types (engine not present): YieldInstruction, Coroutine, WaitForSeconds, WaitForEndOfFrame, WaitForFixedUpdate, CustomYieldInstruction, AsyncOperation, ResourceRequest, and the scheduler the frame loop runs.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Base of the engine's yield values.</summary>
    public class YieldInstruction
    {
    }

    /// <summary>A running coroutine; yielding it waits until it finishes.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_owner;
        internal readonly IEnumerator m_routine;
        internal bool m_done;
        internal Coroutines.Wait m_wait;
        internal int m_yieldFrame;
        internal int m_targetFrame;
        internal float m_until;
        internal object m_waitOn;
        internal Coroutine m_waiter;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_owner = owner;
            m_routine = routine;
        }
    }

    /// <summary>Waits the given seconds of scaled game time.</summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        /// <summary>Waits the given seconds of scaled game time.</summary>
        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    /// <summary>Waits until the end of the frame, after LateUpdate.</summary>
    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    /// <summary>Waits until after the next FixedUpdate.</summary>
    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    /// <summary>A yield value that waits while keepWaiting is true.</summary>
    public abstract class CustomYieldInstruction : IEnumerator
    {
        /// <summary>True while the coroutine should keep waiting.</summary>
        public abstract bool keepWaiting { get; }

        /// <summary>Always null.</summary>
        public object Current
        {
            get { return null; }
        }

        /// <summary>Returns keepWaiting.</summary>
        public bool MoveNext()
        {
            return keepWaiting;
        }

        /// <summary>Does nothing.</summary>
        public void Reset()
        {
        }
    }

    /// <summary>An operation that finishes later (a level load, an asynchronous resource load); yielding it waits until done.</summary>
    public class AsyncOperation : YieldInstruction
    {
        internal bool m_isDone;
        internal int m_doneFrame = -1;

        /// <summary>True once the operation finished.</summary>
        public bool isDone
        {
            get { return m_isDone || (m_doneFrame >= 0 && Engine.FrameCount >= m_doneFrame); }
        }

        /// <summary>1 when done, else 0.9 (as Unity reports a load waiting to finish).</summary>
        public float progress
        {
            get { return isDone ? 1f : 0.9f; }
        }

        internal static T DoneNextFrame<T>(T operation) where T : AsyncOperation
        {
            // Every operation made this way reports done on the next frame, whatever it loads,
            // whereas Unity finishes an asynchronous operation only when its work is complete.
            operation.m_doneFrame = Engine.FrameCount + 1;
            return operation;
        }
    }

    /// <summary>An asynchronous Resources.LoadAsync; asset is the loaded object.</summary>
    public class ResourceRequest : AsyncOperation
    {
        internal Object m_asset;

        /// <summary>The loaded asset, or null when absent.</summary>
        public Object asset
        {
            get { return m_asset; }
        }
    }

    /// <summary>Stand-in only: the coroutine scheduler driven by Engine.RunFrame.</summary>
    internal static class Coroutines
    {
        internal enum Phase
        {
            FixedUpdate,
            Update,
            EndOfFrame
        }

        internal enum Wait
        {
            NextFrame,
            Seconds,
            Fixed,
            EndOfFrame,
            Child,
            Async,
            Custom
        }

        private static readonly List<Coroutine> s_running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine(owner, routine);
            s_running.Add(c);
            Step(c);
            return c;
        }

        internal static void Resume(Phase phase)
        {
            int frame = Engine.FrameCount;
            foreach (Coroutine c in s_running.ToArray())
            {
                if (c.m_done)
                {
                    continue;
                }
                if (c.m_owner == null)
                {
                    Stop(c);
                    continue;
                }
                bool ready = false;
                bool later = c.m_yieldFrame < frame;
                try
                {
                    switch (c.m_wait)
                    {
                        case Wait.Fixed:
                            // This stub runs exactly one FixedUpdate phase per frame, so a wait
                            // for fixed update always resumes once on the next frame; Unity may
                            // run no fixed step or several fixed steps in one frame.
                            ready = phase == Phase.FixedUpdate && later;
                            break;
                        case Wait.NextFrame:
                            ready = phase == Phase.Update && later;
                            break;
                        case Wait.Seconds:
                            ready = phase == Phase.Update && later && Time.time >= c.m_until;
                            break;
                        case Wait.Async:
                            ready = phase == Phase.Update && later && ((AsyncOperation)c.m_waitOn).isDone;
                            break;
                        case Wait.Custom:
                            ready = phase == Phase.Update && later && !((CustomYieldInstruction)c.m_waitOn).keepWaiting;
                            break;
                        case Wait.EndOfFrame:
                            ready = phase == Phase.EndOfFrame && frame >= c.m_targetFrame;
                            break;
                    }
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(c);
                    continue;
                }
                if (ready)
                {
                    Step(c);
                }
            }
        }

        private static void Step(Coroutine c)
        {
            bool moved;
            try
            {
                moved = c.m_routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                Finish(c);
                return;
            }
            if (c.m_done)
            {
                return;
            }
            if (!moved)
            {
                Finish(c);
                return;
            }
            object value = c.m_routine.Current;
            c.m_yieldFrame = Engine.FrameCount;
            c.m_waitOn = value;
            c.m_wait = Wait.NextFrame;
            if (value is WaitForSeconds)
            {
                c.m_wait = Wait.Seconds;
                c.m_until = Time.time + ((WaitForSeconds)value).m_Seconds;
            }
            else if (value is WaitForFixedUpdate)
            {
                c.m_wait = Wait.Fixed;
            }
            else if (value is WaitForEndOfFrame)
            {
                c.m_wait = Wait.EndOfFrame;
                c.m_targetFrame = Engine.InFrame && !Engine.InEndOfFrame ? Engine.FrameCount : Engine.FrameCount + 1;
            }
            else if (value is AsyncOperation)
            {
                c.m_wait = Wait.Async;
            }
            else if (value is CustomYieldInstruction)
            {
                c.m_wait = Wait.Custom;
            }
            else if (value is Coroutine || value is IEnumerator)
            {
                Coroutine child = value as Coroutine ?? Start(c.m_owner, (IEnumerator)value);
                if (!child.m_done)
                {
                    c.m_wait = Wait.Child;
                    c.m_waitOn = child;
                    child.m_waiter = c;
                }
            }
        }

        private static void Finish(Coroutine c)
        {
            c.m_done = true;
            s_running.Remove(c);
            Coroutine waiter = c.m_waiter;
            if (waiter != null && !waiter.m_done && waiter.m_wait == Wait.Child && waiter.m_waitOn == c && waiter.m_owner != null)
            {
                Step(waiter);
            }
        }

        internal static void Stop(Coroutine c)
        {
            if (c != null)
            {
                c.m_done = true;
                s_running.Remove(c);
            }
        }

        internal static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine c in s_running.ToArray())
            {
                if (ReferenceEquals(c.m_owner, owner) && ReferenceEquals(c.m_routine, routine))
                {
                    Stop(c);
                }
            }
        }

        /// <summary>Stops the owner's coroutines made from the iterator method of that name (the compiler names the iterator "&lt;Name&gt;d__N").</summary>
        internal static void Stop(MonoBehaviour owner, string methodName)
        {
            // Coroutines are matched by the compiler's name for the iterator, so any coroutine
            // from that method stops however it was started; in Unity, the string form stops only
            // coroutines that were started by name.
            string prefix = "<" + methodName + ">";
            foreach (Coroutine c in s_running.ToArray())
            {
                if (ReferenceEquals(c.m_owner, owner) && c.m_routine.GetType().Name.StartsWith(prefix, StringComparison.Ordinal))
                {
                    Stop(c);
                }
            }
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine c in s_running.ToArray())
            {
                if (ReferenceEquals(c.m_owner, owner))
                {
                    Stop(c);
                }
            }
        }

        internal static void Clear()
        {
            s_running.Clear();
        }
    }
}
