// Stand-in for UnityEngine.Transform (engine not present): the hierarchy and plain local values; world position adds the parents' offsets (scaled), rotation is not composed.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Position, rotation, scale and the parent/children hierarchy of a GameObject.</summary>
    public class Transform : Component, IEnumerable
    {
        internal Transform m_parent;
        internal readonly List<Transform> m_children = new List<Transform>();
        private Vector3 m_localPosition = Vector3.zero;
        private Quaternion m_localRotation = Quaternion.identity;
        private Vector3 m_localScale = Vector3.one;

        /// <summary>Made by the GameObject (or AddComponent of a Transform type).</summary>
        protected internal Transform()
        {
        }

        /// <summary>Set whenever a value or the parent changes; callers reset it.</summary>
        public bool hasChanged { get; set; }

        /// <summary>Position relative to the parent.</summary>
        public Vector3 localPosition
        {
            get { return m_localPosition; }
            set { m_localPosition = value; hasChanged = true; }
        }

        /// <summary>Rotation relative to the parent.</summary>
        public Quaternion localRotation
        {
            get { return m_localRotation; }
            set { m_localRotation = value; hasChanged = true; }
        }

        /// <summary>Scale relative to the parent.</summary>
        public Vector3 localScale
        {
            get { return m_localScale; }
            set { m_localScale = value; hasChanged = true; }
        }

        /// <summary>World position: the parent's position plus the local position scaled by the parents' scale.</summary>
        public Vector3 position
        {
            get
            {
                if (m_parent == null)
                {
                    return m_localPosition;
                }
                Vector3 s = m_parent.lossyScale;
                return m_parent.position + new Vector3(m_localPosition.x * s.x, m_localPosition.y * s.y, m_localPosition.z * s.z);
            }
            set
            {
                if (m_parent == null)
                {
                    localPosition = value;
                    return;
                }
                Vector3 s = m_parent.lossyScale;
                Vector3 d = value - m_parent.position;
                localPosition = new Vector3(Div(d.x, s.x), Div(d.y, s.y), Div(d.z, s.z));
            }
        }

        /// <summary>World rotation (kept simple: the local rotation; parents' rotations are not composed).</summary>
        public Quaternion rotation
        {
            get { return m_localRotation; }
            set { localRotation = value; }
        }

        /// <summary>World scale: the product of the local scales up the hierarchy.</summary>
        public Vector3 lossyScale
        {
            get
            {
                Vector3 s = m_localScale;
                for (Transform p = m_parent; p != null; p = p.m_parent)
                {
                    s = new Vector3(s.x * p.m_localScale.x, s.y * p.m_localScale.y, s.z * p.m_localScale.z);
                }
                return s;
            }
        }

        /// <summary>The parent, or null for a root. Setting keeps the world position.</summary>
        public Transform parent
        {
            get { return m_parent; }
            set { SetParent(value, true); }
        }

        /// <summary>The topmost transform of the hierarchy.</summary>
        public Transform root
        {
            get
            {
                Transform t = this;
                while (t.m_parent != null)
                {
                    t = t.m_parent;
                }
                return t;
            }
        }

        /// <summary>Number of children.</summary>
        public int childCount
        {
            get { return m_children.Count; }
        }

        /// <summary>The child at the index.</summary>
        public Transform GetChild(int index)
        {
            return m_children[index];
        }

        /// <summary>Sets the parent, keeping the world position.</summary>
        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        /// <summary>Sets the parent (null: root), keeping the world position when worldPositionStays; active-state messages follow.</summary>
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (parent == m_parent)
            {
                return;
            }
            Vector3 world = position;
            if (m_parent != null)
            {
                m_parent.m_children.Remove(this);
            }
            m_parent = parent;
            if (parent != null)
            {
                parent.m_children.Add(this);
            }
            if (worldPositionStays)
            {
                position = world;
            }
            hasChanged = true;
            Engine.Refresh(gameObject);
        }

        /// <summary>The child at that path of names ("a/b"), inactive ones included, or null.</summary>
        public Transform Find(string name)
        {
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in t.m_children)
                {
                    if (child.gameObject.name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if (next == null)
                {
                    return null;
                }
                t = next;
            }
            return t;
        }

        /// <summary>Index among the parent's children.</summary>
        public int GetSiblingIndex()
        {
            return m_parent == null ? 0 : m_parent.m_children.IndexOf(this);
        }

        /// <summary>Moves to the index among the parent's children.</summary>
        public void SetSiblingIndex(int index)
        {
            if (m_parent == null)
            {
                return;
            }
            List<Transform> siblings = m_parent.m_children;
            siblings.Remove(this);
            siblings.Insert(Mathf.Clamp(index, 0, siblings.Count), this);
        }

        /// <summary>Moves to the first place among the parent's children.</summary>
        public void SetAsFirstSibling()
        {
            SetSiblingIndex(0);
        }

        /// <summary>Moves to the last place among the parent's children.</summary>
        public void SetAsLastSibling()
        {
            SetSiblingIndex(int.MaxValue);
        }

        /// <summary>Makes every child a root.</summary>
        public void DetachChildren()
        {
            foreach (Transform child in m_children.ToArray())
            {
                child.SetParent(null, true);
            }
        }

        /// <summary>Moves by the translation, in world axes or (Space.Self) along the local rotation.</summary>
        public void Translate(Vector3 translation, Space relativeTo)
        {
            if (relativeTo == Space.World)
            {
                position = position + translation;
            }
            else
            {
                localPosition = localPosition + m_localRotation * translation;
            }
        }

        /// <summary>Enumerates the children (by index, as Unity does).</summary>
        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < m_children.Count; i++)
            {
                yield return m_children[i];
            }
        }

        internal void CopyFrom(Transform other)
        {
            m_localPosition = other.m_localPosition;
            m_localRotation = other.m_localRotation;
            m_localScale = other.m_localScale;
            m_parent = other.m_parent;
            if (m_parent != null)
            {
                m_parent.m_children[m_parent.m_children.IndexOf(other)] = this;
            }
            m_children.AddRange(other.m_children);
            foreach (Transform child in m_children)
            {
                child.m_parent = this;
            }
            other.m_parent = null;
            other.m_children.Clear();
        }

        internal void CopyValues(Transform other)
        {
            m_localPosition = other.m_localPosition;
            m_localRotation = other.m_localRotation;
            m_localScale = other.m_localScale;
        }

        private static float Div(float a, float b)
        {
            return b == 0f ? 0f : a / b;
        }
    }
}
