// Stand-in for UnityEngine.Component and UnityEngine.Behaviour (engine not present): a part of a GameObject; Behaviour adds the enabled flag.
using System;

namespace UnityEngine
{
    /// <summary>A part attached to a GameObject.</summary>
    public class Component : Object
    {
        internal GameObject m_gameObject;

        /// <summary>The GameObject this component is attached to.</summary>
        public GameObject gameObject
        {
            get { return m_gameObject; }
        }

        /// <summary>The Transform of the GameObject.</summary>
        public Transform transform
        {
            get { return m_gameObject.transform; }
        }

        /// <summary>The GameObject's tag.</summary>
        public string tag
        {
            get { return m_gameObject.tag; }
            set { m_gameObject.tag = value; }
        }

        /// <summary>The first component of the type on the same GameObject, or null.</summary>
        public T GetComponent<T>()
        {
            return m_gameObject.GetComponent<T>();
        }

        /// <summary>The first component of the type on the same GameObject, or null.</summary>
        public Component GetComponent(Type type)
        {
            return m_gameObject.GetComponent(type);
        }

        /// <summary>Every component of the type on the same GameObject.</summary>
        public T[] GetComponents<T>()
        {
            return m_gameObject.GetComponents<T>();
        }

        /// <summary>The first component of the type on the GameObject or its children (active objects only).</summary>
        public T GetComponentInChildren<T>()
        {
            return m_gameObject.GetComponentInChildren<T>(false);
        }

        /// <summary>The first component of the type on the GameObject or its children.</summary>
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return m_gameObject.GetComponentInChildren<T>(includeInactive);
        }

        /// <summary>The first component of the type on the GameObject or its children (active objects only).</summary>
        public Component GetComponentInChildren(Type type)
        {
            return m_gameObject.GetComponentInChildren(type, false);
        }

        /// <summary>Every component of the type on the GameObject and its children (active objects only).</summary>
        public T[] GetComponentsInChildren<T>()
        {
            return m_gameObject.GetComponentsInChildren<T>(false);
        }

        /// <summary>Every component of the type on the GameObject and its children.</summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return m_gameObject.GetComponentsInChildren<T>(includeInactive);
        }

        /// <summary>The first component of the type on the GameObject or its parents (active objects only).</summary>
        public T GetComponentInParent<T>()
        {
            return m_gameObject.GetComponentInParent<T>(false);
        }

        /// <summary>The first component of the type on the GameObject or its parents.</summary>
        public T GetComponentInParent<T>(bool includeInactive)
        {
            return m_gameObject.GetComponentInParent<T>(includeInactive);
        }

        /// <summary>Calls the method of that name on every MonoBehaviour of the GameObject.</summary>
        public void SendMessage(string methodName)
        {
            m_gameObject.SendMessage(methodName);
        }

        /// <summary>Calls the method of that name with the value on every MonoBehaviour of the GameObject.</summary>
        public void SendMessage(string methodName, object value)
        {
            m_gameObject.SendMessage(methodName, value);
        }

        /// <summary>Calls the method of that name with the value on every MonoBehaviour of the GameObject.</summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            m_gameObject.SendMessage(methodName, value, options);
        }
    }

    /// <summary>A component that can be enabled and disabled.</summary>
    public class Behaviour : Component
    {
        internal bool m_enabled = true;

        /// <summary>Enabled components get Update; OnEnable/OnDisable follow changes while the object is active.</summary>
        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled == value)
                {
                    return;
                }
                m_enabled = value;
                MonoBehaviour b = this as MonoBehaviour;
                if (b != null)
                {
                    Engine.Refresh(b);
                }
            }
        }

        /// <summary>Enabled and on an object active in the hierarchy.</summary>
        public bool isActiveAndEnabled
        {
            get { return m_enabled && m_gameObject != null && m_gameObject.activeInHierarchy; }
        }
    }
}
