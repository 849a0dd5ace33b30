// Stand-in for UnityEngine.Events (engine not present): UnityAction delegates and UnityEvent with runtime and "inspector-wired" (persistent) listeners.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    /// <summary>A zero-argument callback.</summary>
    public delegate void UnityAction();

    /// <summary>A one-argument callback.</summary>
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>When a persistent listener is called.</summary>
    public enum UnityEventCallState
    {
        /// <summary>Never called.</summary>
        Off = 0,
        /// <summary>Called in the editor and at runtime.</summary>
        EditorAndRuntime = 1,
        /// <summary>Called at runtime only.</summary>
        RuntimeOnly = 2
    }

    /// <summary>
    /// Base of every UnityEvent: keeps the runtime listeners and the persistent ones (those a scene
    /// or prefab would wire in the inspector; here the start or a test wires them in code). Only the
    /// persistent ones are copied by Instantiate, as in Unity.
    /// </summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        /// <summary>
        /// A persistent listener: a method of a UnityEngine.Object by name (so Instantiate points a
        /// clone's listener at the clone's component), or a delegate for other targets.
        /// </summary>
        [Serializable]
        private sealed class PersistentCall
        {
            public Object Target;
            public string MethodName;
            public UnityEventCallState State = UnityEventCallState.RuntimeOnly;
            public Delegate Call;
        }

        private readonly List<PersistentCall> m_persistent = new List<PersistentCall>();
        private readonly List<Delegate> m_runtime = new List<Delegate>();

        /// <summary>Number of persistent (inspector-wired) listeners.</summary>
        public int GetPersistentEventCount()
        {
            return m_persistent.Count;
        }

        /// <summary>Turns the persistent listener at index on or off.</summary>
        public void SetPersistentListenerState(int index, UnityEventCallState state)
        {
            m_persistent[index].State = state;
        }

        /// <summary>Adds a runtime listener.</summary>
        protected void AddCall(Delegate call)
        {
            m_runtime.Add(call);
        }

        /// <summary>Removes one runtime listener equal to the given delegate.</summary>
        protected void RemoveCall(Delegate call)
        {
            m_runtime.Remove(call);
        }

        /// <summary>Adds a persistent listener (stand-in for inspector wiring).</summary>
        protected void AddPersistentCall(Delegate call)
        {
            Object target = call.Target as Object;
            if (!ReferenceEquals(target, null))
            {
                m_persistent.Add(new PersistentCall { Target = target, MethodName = call.Method.Name });
            }
            else
            {
                m_persistent.Add(new PersistentCall { Call = call });
            }
        }

        /// <summary>
        /// The listeners to call now, as delegates of the given type: enabled persistent ones whose
        /// target is not destroyed, then runtime ones.
        /// </summary>
        protected List<Delegate> GetCalls(Type delegateType, Type[] parameters)
        {
            List<Delegate> calls = new List<Delegate>();
            foreach (PersistentCall call in m_persistent)
            {
                if (call.State == UnityEventCallState.Off)
                {
                    continue;
                }
                if (call.Call != null)
                {
                    calls.Add(call.Call);
                }
                else if (call.Target != null)
                {
                    MethodInfo method = call.Target.GetType().GetMethod(call.MethodName,
                        BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, parameters, null);
                    calls.Add(Delegate.CreateDelegate(delegateType, call.Target, method));
                }
            }
            calls.AddRange(m_runtime);
            return calls;
        }
    }

    /// <summary>An event without arguments.</summary>
    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        /// <summary>Adds a runtime listener.</summary>
        public void AddListener(UnityAction call)
        {
            AddCall(call);
        }

        /// <summary>Removes a runtime listener.</summary>
        public void RemoveListener(UnityAction call)
        {
            RemoveCall(call);
        }

        /// <summary>Stand-in only: wires a listener as a scene's inspector would (persistent).</summary>
        public void AddPersistentListener(UnityAction call)
        {
            AddPersistentCall(call);
        }

        /// <summary>Calls every listener.</summary>
        public void Invoke()
        {
            foreach (Delegate call in GetCalls(typeof(UnityAction), Type.EmptyTypes))
            {
                ((UnityAction)call)();
            }
        }
    }

    /// <summary>An event with one argument.</summary>
    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        /// <summary>Adds a runtime listener.</summary>
        public void AddListener(UnityAction<T0> call)
        {
            AddCall(call);
        }

        /// <summary>Removes a runtime listener.</summary>
        public void RemoveListener(UnityAction<T0> call)
        {
            RemoveCall(call);
        }

        /// <summary>Stand-in only: wires a listener as a scene's inspector would (persistent).</summary>
        public void AddPersistentListener(UnityAction<T0> call)
        {
            AddPersistentCall(call);
        }

        /// <summary>Calls every listener with the argument.</summary>
        public void Invoke(T0 arg0)
        {
            foreach (Delegate call in GetCalls(typeof(UnityAction<T0>), new[] { typeof(T0) }))
            {
                ((UnityAction<T0>)call)(arg0);
            }
        }
    }
}
