// Stand-in for UnityEngine.UI.Slider (engine not present): a clamped value with a change event.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    /// <summary>A slider between minValue and maxValue.</summary>
    public class Slider : Selectable
    {
        /// <summary>The way the slider fills.</summary>
        public enum Direction
        {
            /// <summary>Left to right.</summary>
            LeftToRight,
            /// <summary>Right to left.</summary>
            RightToLeft,
            /// <summary>Bottom to top.</summary>
            BottomToTop,
            /// <summary>Top to bottom.</summary>
            TopToBottom
        }

        /// <summary>The value-changed event type.</summary>
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        private float m_minValue;
        private float m_maxValue = 1.0f;
        private float m_value;
        private SliderEvent m_onValueChanged = new SliderEvent();

        /// <summary>Raised with the new value when it changes.</summary>
        public SliderEvent onValueChanged
        {
            get { return m_onValueChanged; }
            set { m_onValueChanged = value; }
        }

        /// <summary>The fill direction.</summary>
        public Direction direction
        {
            get;
            set;
        }

        /// <summary>The lowest value; the value is clamped again.</summary>
        public float minValue
        {
            get { return m_minValue; }
            set
            {
                m_minValue = value;
                Set(m_value);
            }
        }

        /// <summary>The highest value; the value is clamped again.</summary>
        public float maxValue
        {
            get { return m_maxValue; }
            set
            {
                m_maxValue = value;
                Set(m_value);
            }
        }

        /// <summary>The value, clamped to minValue..maxValue; a change raises onValueChanged.</summary>
        public float value
        {
            get { return m_value; }
            set { Set(value); }
        }

        private void Set(float input)
        {
            float clamped = Mathf.Clamp(input, m_minValue, m_maxValue);
            if (clamped == m_value)
            {
                return;
            }
            m_value = clamped;
            m_onValueChanged.Invoke(m_value);
        }
    }
}
