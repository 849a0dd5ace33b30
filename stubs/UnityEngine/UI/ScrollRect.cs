// Stand-in for UnityEngine.UI.ScrollRect (engine not present): holds the content and the scroll position; a change raises onValueChanged.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>A scrolling view over its content.</summary>
    public class ScrollRect : UIBehaviour
    {
        /// <summary>The scroll event type.</summary>
        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        private Vector2 m_normalizedPosition = new Vector2(0.0f, 1.0f);
        private ScrollRectEvent m_onValueChanged = new ScrollRectEvent();

        /// <summary>The scrolled content.</summary>
        public RectTransform content
        {
            get;
            set;
        }

        /// <summary>Raised with normalizedPosition when it changes.</summary>
        public ScrollRectEvent onValueChanged
        {
            get { return m_onValueChanged; }
            set { m_onValueChanged = value; }
        }

        /// <summary>The scroll position, 0..1 on each axis (1 vertical: top).</summary>
        public Vector2 normalizedPosition
        {
            get { return m_normalizedPosition; }
            set
            {
                if (value == m_normalizedPosition)
                {
                    return;
                }
                m_normalizedPosition = value;
                m_onValueChanged.Invoke(m_normalizedPosition);
            }
        }

        /// <summary>The vertical scroll position.</summary>
        public float verticalNormalizedPosition
        {
            get { return m_normalizedPosition.y; }
            set { normalizedPosition = new Vector2(m_normalizedPosition.x, value); }
        }
    }
}
