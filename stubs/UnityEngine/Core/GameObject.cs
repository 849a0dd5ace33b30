// Stand-in for UnityEngine.GameObject and SendMessageOptions (engine not present): name, tag, layer, active flags, components, lookups and SendMessage.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Whether SendMessage logs an error when no component has the method.</summary>
    public enum SendMessageOptions
    {
        /// <summary>Log an error when nothing received the message.</summary>
        RequireReceiver = 0,
        /// <summary>Say nothing when nothing received the message.</summary>
        DontRequireReceiver = 1
    }

    /// <summary>An object of the scene: a Transform, a list of components, a name, a tag, a layer and an active flag.</summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_activeSelf = true;
        internal bool m_keepOnLoad;
        internal bool m_prefab;
        private Transform m_transform;

        /// <summary>A new active root object named "New Game Object".</summary>
        public GameObject() : this("New Game Object")
        {
        }

        /// <summary>A new active root object.</summary>
        public GameObject(string name) : this(name, typeof(Transform))
        {
        }

        /// <summary>A new active root object with the given components (a Transform subtype replaces the Transform).</summary>
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Type transformType = typeof(Transform);
            foreach (Type t in components)
            {
                if (typeof(Transform).IsAssignableFrom(t))
                {
                    transformType = t;
                }
            }
            m_transform = (Transform)Activator.CreateInstance(transformType, true);
            Attach(m_transform);
            Engine.Register(this);
            foreach (Type t in components)
            {
                if (!typeof(Transform).IsAssignableFrom(t))
                {
                    AddComponent(t);
                }
            }
        }

        /// <summary>The object's Transform.</summary>
        public Transform transform
        {
            get { return m_transform; }
        }

        /// <summary>This object (as Component.gameObject does).</summary>
        public GameObject gameObject
        {
            get { return this; }
        }

        /// <summary>The tag; any string is accepted. Default "Untagged".</summary>
        public string tag { get; set; } = "Untagged";

        /// <summary>The layer number.</summary>
        public int layer { get; set; }

        /// <summary>The object's own active flag.</summary>
        public bool activeSelf
        {
            get { return m_activeSelf; }
        }

        /// <summary>Active itself and all its parents (never for a prefab asset).</summary>
        public bool activeInHierarchy
        {
            get
            {
                if (m_destroyed)
                {
                    return false;
                }
                Transform p = m_transform.m_parent;
                if (p == null)
                {
                    return m_activeSelf && !m_prefab;
                }
                return m_activeSelf && p.gameObject.activeInHierarchy;
            }
        }

        /// <summary>Sets the active flag; Awake/OnEnable/OnDisable follow as in Unity.</summary>
        public void SetActive(bool value)
        {
            if (m_activeSelf == value)
            {
                return;
            }
            m_activeSelf = value;
            Engine.Refresh(this);
        }

        /// <summary>Adds a component of the type (its [RequireComponent] types first); Awake/OnEnable run at once when active.</summary>
        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        /// <summary>Adds a component of the type (its [RequireComponent] types first); Awake/OnEnable run at once when active.</summary>
        public Component AddComponent(Type componentType)
        {
            // Types being added on this object are not added again (two types requiring each other).
            m_adding.Add(componentType);
            foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(rc.m_Type0) == null && !m_adding.Contains(rc.m_Type0))
                {
                    AddComponent(rc.m_Type0);
                }
            }
            m_adding.Remove(componentType);
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                return ReplaceTransform(componentType);
            }
            Component c = (Component)Activator.CreateInstance(componentType, true);
            Attach(c);
            MonoBehaviour b = c as MonoBehaviour;
            if (b != null)
            {
                Engine.Register(b);
                Engine.Refresh(b);
            }
            return c;
        }

        private readonly List<Type> m_adding = new List<Type>();

        internal void Attach(Component c)
        {
            c.m_gameObject = this;
            m_components.Add(c);
        }

        private Transform ReplaceTransform(Type type)
        {
            if (type.IsInstanceOfType(m_transform))
            {
                return m_transform;
            }
            Transform old = m_transform;
            Transform t = (Transform)Activator.CreateInstance(type, true);
            t.CopyFrom(old);
            t.m_gameObject = this;
            m_components[m_components.IndexOf(old)] = t;
            m_transform = t;
            old.m_destroyed = true;
            return t;
        }

        /// <summary>The first component of the type (class or interface), or null.</summary>
        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        /// <summary>The first component of the type (class or interface), or null.</summary>
        public Component GetComponent(Type type)
        {
            foreach (Component c in m_components)
            {
                if (type.IsInstanceOfType(c) && !c.m_destroyed)
                {
                    return c;
                }
            }
            return null;
        }

        /// <summary>Every component of the type.</summary>
        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            Collect(typeof(T), list, false, false);
            return list.ToArray();
        }

        /// <summary>The first component of the type on this object or its children (depth first, active objects only).</summary>
        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        /// <summary>The first component of the type on this object or its children (depth first).</summary>
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        }

        /// <summary>The first component of the type on this object or its children (active objects only).</summary>
        public Component GetComponentInChildren(Type type)
        {
            return GetComponentInChildren(type, false);
        }

        /// <summary>The first component of the type on this object or its children (depth first).</summary>
        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            List<Component> list = new List<Component>();
            Collect(type, list, true, includeInactive);
            return list.Count > 0 ? list[0] : null;
        }

        /// <summary>Every component of the type on this object and its children (active objects only).</summary>
        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        /// <summary>Every component of the type on this object and its children.</summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            Collect(typeof(T), list, true, includeInactive);
            return list.ToArray();
        }

        /// <summary>The first component of the type on this object or its parents (active objects only).</summary>
        public T GetComponentInParent<T>()
        {
            return GetComponentInParent<T>(false);
        }

        /// <summary>The first component of the type on this object or its parents.</summary>
        public T GetComponentInParent<T>(bool includeInactive)
        {
            for (Transform t = m_transform; t != null; t = t.m_parent)
            {
                if (includeInactive || t.gameObject.activeInHierarchy)
                {
                    Component c = t.gameObject.GetComponent(typeof(T));
                    if (c != null)
                    {
                        return (T)(object)c;
                    }
                }
            }
            return default(T);
        }

        private void Collect<T>(Type type, List<T> into, bool children, bool includeInactive)
        {
            if (children && !includeInactive && !activeInHierarchy)
            {
                return;
            }
            foreach (Component c in m_components)
            {
                if (type.IsInstanceOfType(c) && !c.m_destroyed)
                {
                    into.Add((T)(object)c);
                }
            }
            if (children)
            {
                foreach (Transform child in m_transform.m_children)
                {
                    child.gameObject.Collect(type, into, true, includeInactive);
                }
            }
        }

        /// <summary>Calls the method of that name (private included) on every MonoBehaviour of this object.</summary>
        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        /// <summary>Calls the method of that name with the value on every MonoBehaviour of this object.</summary>
        public void SendMessage(string methodName, object value)
        {
            SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        }

        /// <summary>Calls the method of that name on every MonoBehaviour of this object.</summary>
        public void SendMessage(string methodName, SendMessageOptions options)
        {
            SendMessage(methodName, null, options);
        }

        /// <summary>Calls the method of that name with the value on every MonoBehaviour of this object.</summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!Deliver(methodName, value) && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        private bool Deliver(string methodName, object value)
        {
            bool received = false;
            foreach (Component c in m_components.ToArray())
            {
                MonoBehaviour b = c as MonoBehaviour;
                if (b == null || b.m_destroyed)
                {
                    continue;
                }
                MethodInfo method = Engine.FindMethod(b.GetType(), methodName, -1);
                if (method != null)
                {
                    received = true;
                    Engine.Call(b, method, method.GetParameters().Length == 1 ? new[] { value } : null);
                }
            }
            return received;
        }

        /// <summary>The active object with that name, or at that path ("a/b", "/root/child"), or null.</summary>
        public static GameObject Find(string name)
        {
            string[] parts = name.TrimStart('/').Split('/');
            bool fromRoot = name.StartsWith("/", StringComparison.Ordinal);
            foreach (GameObject go in Engine.Objects.ToArray())
            {
                if (!go.activeInHierarchy || go.name != parts[parts.Length - 1])
                {
                    continue;
                }
                Transform t = go.transform;
                bool match = true;
                for (int i = parts.Length - 2; i >= 0 && match; i--)
                {
                    t = t.m_parent;
                    match = t != null && t.gameObject.name == parts[i];
                }
                if (match && (!fromRoot || t.m_parent == null))
                {
                    return go;
                }
            }
            return null;
        }

        /// <summary>The first active object with the tag, or null.</summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            GameObject[] all = FindGameObjectsWithTag(tag);
            return all.Length > 0 ? all[0] : null;
        }

        /// <summary>Every active object with the tag.</summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> found = new List<GameObject>();
            foreach (GameObject go in Engine.Objects)
            {
                if (go.activeInHierarchy && go.tag == tag)
                {
                    found.Add(go);
                }
            }
            return found.ToArray();
        }
    }
}
