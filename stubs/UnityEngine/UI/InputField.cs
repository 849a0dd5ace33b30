// Stand-in for UnityEngine.UI.InputField (engine not present): holds the text, shows it on its Text and raises its events; no keyboard.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    /// <summary>A text entry field.</summary>
    public class InputField : Selectable
    {
        /// <summary>The text-changed event type.</summary>
        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        /// <summary>The end-of-edit event type.</summary>
        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        private string m_text = string.Empty;
        private OnChangeEvent m_onValueChanged = new OnChangeEvent();
        private SubmitEvent m_onEndEdit = new SubmitEvent();

        /// <summary>The Text that shows the entered string.</summary>
        public Text textComponent
        {
            get;
            set;
        }

        /// <summary>Whether the field has keyboard focus.</summary>
        public bool isFocused
        {
            get;
            private set;
        }

        /// <summary>Raised with the new text when it changes (Unity 5.0-5.2 name).</summary>
        public OnChangeEvent onValueChange
        {
            get { return m_onValueChanged; }
            set { m_onValueChanged = value; }
        }

        /// <summary>Raised with the new text when it changes (the same event as onValueChange).</summary>
        public OnChangeEvent onValueChanged
        {
            get { return m_onValueChanged; }
            set { m_onValueChanged = value; }
        }

        /// <summary>Raised with the text when editing ends.</summary>
        public SubmitEvent onEndEdit
        {
            get { return m_onEndEdit; }
            set { m_onEndEdit = value; }
        }

        /// <summary>The entered text; a change updates textComponent and raises onValueChange.</summary>
        public string text
        {
            get { return m_text; }
            set
            {
                string input = value ?? string.Empty;
                if (input == m_text)
                {
                    return;
                }
                m_text = input;
                if (textComponent != null)
                {
                    textComponent.text = m_text;
                }
                m_onValueChanged.Invoke(m_text);
            }
        }

        /// <summary>Gives the field focus.</summary>
        public void ActivateInputField()
        {
            isFocused = true;
        }
    }
}
