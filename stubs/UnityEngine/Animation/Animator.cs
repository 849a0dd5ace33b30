// Stand-in for UnityEngine.Animator, AnimatorStateInfo and StateMachineBehaviour (engine not present): keeps parameters, triggers and the state asked for per layer; no controller runs.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// The animator: keeps bool/int/float parameters and triggers (by name hash), the current
    /// state of each layer as asked by Play, and the StateMachineBehaviours attached to it.
    /// </summary>
    public class Animator : Behaviour
    {
        [Serializable]
        private sealed class Layer
        {
            public string Name;
            public string State;
        }

        [Serializable]
        private sealed class StateLength
        {
            public string State;
            public float Length;
        }

        /// <summary>Stand-in only: length in seconds of a state that has none set.</summary>
        public const float DefaultStateLength = 1.0f;

        private readonly Dictionary<int, bool> m_bools = new Dictionary<int, bool>();
        private readonly Dictionary<int, int> m_ints = new Dictionary<int, int>();
        private readonly Dictionary<int, float> m_floats = new Dictionary<int, float>();
        private readonly HashSet<int> m_triggers = new HashSet<int>();
        private readonly List<string> m_triggerHistory = new List<string>();
        private readonly List<Layer> m_layers = new List<Layer> { new Layer { Name = "Base Layer" } };
        private readonly List<StateLength> m_stateLengths = new List<StateLength>();
        private readonly List<StateMachineBehaviour> m_behaviours = new List<StateMachineBehaviour>();

        /// <summary>A stable hash of a parameter or state name (32-bit FNV-1a).</summary>
        internal static int StringToHash(string name)
        {
            unchecked
            {
                uint hash = 2166136261;
                foreach (char c in name ?? string.Empty)
                {
                    hash = (hash ^ c) * 16777619;
                }
                return (int)hash;
            }
        }

        /// <summary>Stand-in only: every trigger set so far, oldest first (ResetTrigger does not remove).</summary>
        public List<string> Triggers
        {
            get { return m_triggerHistory; }
        }

        /// <summary>Stand-in only: the last trigger set, or null.</summary>
        public string LastTrigger
        {
            get { return m_triggerHistory.Count > 0 ? m_triggerHistory[m_triggerHistory.Count - 1] : null; }
        }

        /// <summary>Stand-in only: whether the trigger is set and not reset.</summary>
        public bool IsTriggerSet(string name)
        {
            return m_triggers.Contains(StringToHash(name));
        }

        /// <summary>Sets a trigger.</summary>
        public void SetTrigger(string name)
        {
            m_triggers.Add(StringToHash(name));
            m_triggerHistory.Add(name);
        }

        /// <summary>Clears a trigger.</summary>
        public void ResetTrigger(string name)
        {
            m_triggers.Remove(StringToHash(name));
        }

        /// <summary>Sets a bool parameter.</summary>
        public void SetBool(string name, bool value)
        {
            m_bools[StringToHash(name)] = value;
        }

        /// <summary>A bool parameter (false when never set).</summary>
        public bool GetBool(string name)
        {
            bool value;
            m_bools.TryGetValue(StringToHash(name), out value);
            return value;
        }

        /// <summary>Sets an int parameter.</summary>
        public void SetInteger(string name, int value)
        {
            m_ints[StringToHash(name)] = value;
        }

        /// <summary>Sets a float parameter.</summary>
        public void SetFloat(string name, float value)
        {
            m_floats[StringToHash(name)] = value;
        }

        /// <summary>A float parameter (0 when never set).</summary>
        public float GetFloat(string name)
        {
            float value;
            m_floats.TryGetValue(StringToHash(name), out value);
            return value;
        }

        /// <summary>Number of layers (stand-in: "Base Layer" plus those added with AddLayer).</summary>
        public int layerCount
        {
            get { return m_layers.Count; }
        }

        /// <summary>Stand-in only: adds a layer as the controller would have it; returns its index.</summary>
        public int AddLayer(string layerName)
        {
            m_layers.Add(new Layer { Name = layerName });
            return m_layers.Count - 1;
        }

        /// <summary>The name of a layer.</summary>
        public string GetLayerName(int layerIndex)
        {
            return m_layers[layerIndex].Name;
        }

        /// <summary>The index of the named layer, or -1.</summary>
        public int GetLayerIndex(string layerName)
        {
            return m_layers.FindIndex(l => l.Name == layerName);
        }

        /// <summary>Stand-in only: sets the length in seconds of a state (others use DefaultStateLength).</summary>
        public void SetStateLength(string stateName, float length)
        {
            m_stateLengths.RemoveAll(l => l.State == stateName);
            m_stateLengths.Add(new StateLength { State = stateName, Length = length });
        }

        /// <summary>
        /// Makes the state current. "Layer.State" names pick that layer; otherwise the base layer.
        /// </summary>
        public void Play(string stateName)
        {
            Play(stateName, -1);
        }

        /// <summary>Makes the state current on the layer (-1: as Play(stateName)).</summary>
        public void Play(string stateName, int layer)
        {
            if (layer < 0)
            {
                layer = 0;
                int dot = stateName.IndexOf('.');
                int named = dot > 0 ? GetLayerIndex(stateName.Substring(0, dot)) : -1;
                if (named >= 0)
                {
                    layer = named;
                    stateName = stateName.Substring(dot + 1);
                }
            }
            else if (stateName.StartsWith(m_layers[layer].Name + "."))
            {
                stateName = stateName.Substring(m_layers[layer].Name.Length + 1);
            }
            m_layers[layer].State = stateName;
        }

        /// <summary>Leaves recorder playback mode; the stand-in has no recorder, so the state is kept.</summary>
        public void StopPlayback()
        {
        }

        /// <summary>The current state of a layer (default when none was played).</summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            if (layerIndex < 0 || layerIndex >= m_layers.Count || m_layers[layerIndex].State == null)
            {
                return new AnimatorStateInfo();
            }
            Layer layer = m_layers[layerIndex];
            StateLength set = m_stateLengths.Find(l => l.State == layer.State);
            float length = set != null ? set.Length : DefaultStateLength;
            return new AnimatorStateInfo(layer.Name, layer.State, length);
        }

        /// <summary>Stand-in only: attaches a behaviour, as the controller's states would hold it.</summary>
        public void AddBehaviour(StateMachineBehaviour behaviour)
        {
            m_behaviours.Add(behaviour);
        }

        /// <summary>Every attached behaviour of type T.</summary>
        public T[] GetBehaviours<T>() where T : StateMachineBehaviour
        {
            List<T> found = new List<T>();
            foreach (StateMachineBehaviour behaviour in m_behaviours)
            {
                if (behaviour is T)
                {
                    found.Add((T)behaviour);
                }
            }
            return found.ToArray();
        }
    }

    /// <summary>Information about an animator layer's current state.</summary>
    public struct AnimatorStateInfo
    {
        private readonly int m_fullPathHash;
        private readonly int m_shortNameHash;
        private readonly float m_length;
        private readonly bool m_valid;

        /// <summary>Stand-in: the info of state stateName on layer layerName.</summary>
        public AnimatorStateInfo(string layerName, string stateName, float length)
        {
            m_fullPathHash = Animator.StringToHash(layerName + "." + stateName);
            m_shortNameHash = Animator.StringToHash(stateName);
            m_length = length;
            m_valid = true;
        }

        /// <summary>Length of the state in seconds.</summary>
        public float length
        {
            get { return m_length; }
        }

        /// <summary>Whether name is the state's name or "Layer.State" path.</summary>
        public bool IsName(string name)
        {
            int hash = Animator.StringToHash(name);
            return m_valid && (hash == m_fullPathHash || hash == m_shortNameHash);
        }
    }

    /// <summary>A script on an animator state; the start or a test raises its callbacks.</summary>
    public abstract class StateMachineBehaviour : ScriptableObject
    {
        /// <summary>Called when a state is entered.</summary>
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        /// <summary>Called each frame in a state.</summary>
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        /// <summary>Called when a state is left.</summary>
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        /// <summary>Called when a sub-state machine is entered.</summary>
        public virtual void OnStateMachineEnter(Animator animator, int stateMachinePathHash)
        {
        }

        /// <summary>Called when a sub-state machine is left.</summary>
        public virtual void OnStateMachineExit(Animator animator, int stateMachinePathHash)
        {
        }
    }
}
