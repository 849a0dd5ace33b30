// Stand-in for UnityEngine.Object (engine not present): destroyed objects equal null, Instantiate clones, Destroy at the end of the frame.
using System;

namespace UnityEngine
{
    /// <summary>Base of every engine object. A destroyed object compares equal to null, as in Unity.</summary>
    public class Object
    {
        internal bool m_destroyed;
        internal bool m_destroying;
        private string m_name = string.Empty;

        /// <summary>The object's name (a component's is its GameObject's).</summary>
        public string name
        {
            get
            {
                Component c = this as Component;
                return c != null && c.gameObject != null ? c.gameObject.name : m_name;
            }
            set
            {
                Component c = this as Component;
                if (c != null && c.gameObject != null)
                {
                    c.gameObject.name = value;
                }
                else
                {
                    m_name = value;
                }
            }
        }

        /// <summary>Editor save/visibility flags (kept, not acted on).</summary>
        public HideFlags hideFlags { get; set; }

        /// <summary>The name and the type, as Unity prints an object.</summary>
        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        /// <summary>True when the object exists (not null, not destroyed).</summary>
        public static implicit operator bool(Object exists)
        {
            return !IsNull(exists);
        }

        /// <summary>Equal when both are null or destroyed, or both are the same object.</summary>
        public static bool operator ==(Object x, Object y)
        {
            bool xNull = IsNull(x);
            bool yNull = IsNull(y);
            if (xNull || yNull)
            {
                return xNull && yNull;
            }
            return ReferenceEquals(x, y);
        }

        /// <summary>Negation of ==.</summary>
        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        private static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.m_destroyed;
        }

        /// <summary>Clones an object: a GameObject with its children and components, a component's whole GameObject (returns the matching component), or an asset.</summary>
        public static Object Instantiate(Object original)
        {
            return Cloner.Instantiate(original);
        }

        /// <summary>Clones an object and places the clone's root at the position and rotation.</summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            Object clone = Cloner.Instantiate(original);
            Transform t = clone is GameObject ? ((GameObject)clone).transform : clone is Component ? ((Component)clone).transform : null;
            if (t != null)
            {
                t.position = position;
                t.rotation = rotation;
            }
            return clone;
        }

        /// <summary>Clones an object, typed.</summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Instantiate(original);
        }

        /// <summary>Destroys the object at the end of the current frame (outside a frame: at the end of the next one).</summary>
        public static void Destroy(Object obj)
        {
            if (obj != null)
            {
                Engine.DestroyLater(obj);
            }
        }

        /// <summary>Same as Destroy (old name).</summary>
        public static void DestroyObject(Object obj)
        {
            Destroy(obj);
        }

        /// <summary>Destroys the object at once.</summary>
        public static void DestroyImmediate(Object obj)
        {
            Engine.DestroyNow(obj);
        }

        /// <summary>Keeps the object's root GameObject when a level loads.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if (go == null && target is Component)
            {
                go = ((Component)target).gameObject;
            }
            if (go != null)
            {
                go.transform.root.gameObject.m_keepOnLoad = true;
            }
        }

        /// <summary>The first component (or GameObject) of the type on an active object, or null.</summary>
        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        /// <summary>The first component (or GameObject) of the type on an active object, or null.</summary>
        public static Object FindObjectOfType(Type type)
        {
            foreach (GameObject go in Engine.Objects.ToArray())
            {
                if (go == null || !go.activeInHierarchy)
                {
                    continue;
                }
                if (type.IsInstanceOfType(go))
                {
                    return go;
                }
                foreach (Component c in go.m_components)
                {
                    if (type.IsInstanceOfType(c) && c != null)
                    {
                        return c;
                    }
                }
            }
            return null;
        }
    }
}
