// Stand-in for UnityEngine.UI.Selectable, Button and Toggle (engine not present): interactable state, selection and tap events.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>Base of the UI controls: interactable flag and selection.</summary>
    public class Selectable : UIBehaviour
    {
        private bool m_interactable = true;

        /// <summary>Whether the control accepts input.</summary>
        public bool interactable
        {
            get { return m_interactable; }
            set { m_interactable = value; }
        }

        /// <summary>True when active and interactable.</summary>
        public virtual bool IsInteractable()
        {
            return m_interactable;
        }

        /// <summary>Makes this the selected object of the current event system.</summary>
        public virtual void Select()
        {
            if (EventSystem.current != null)
            {
                EventSystem.current.SetSelectedGameObject(gameObject);
            }
        }
    }

    /// <summary>A button: a tap raises onClick.</summary>
    public class Button : Selectable, IPointerClickHandler
    {
        /// <summary>The click event type.</summary>
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        private ButtonClickedEvent m_onClick = new ButtonClickedEvent();

        /// <summary>Raised when the button is tapped.</summary>
        public ButtonClickedEvent onClick
        {
            get { return m_onClick; }
            set { m_onClick = value; }
        }

        /// <summary>A tap: raises onClick when active and interactable.</summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable())
            {
                m_onClick.Invoke();
            }
        }
    }

    /// <summary>An on/off toggle: a change of isOn raises onValueChanged.</summary>
    public class Toggle : Selectable, IPointerClickHandler
    {
        /// <summary>The value-changed event type.</summary>
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        private bool m_isOn;

        /// <summary>Raised with the new value when isOn changes.</summary>
        public ToggleEvent onValueChanged = new ToggleEvent();

        /// <summary>The value; setting a different value raises onValueChanged.</summary>
        public bool isOn
        {
            get { return m_isOn; }
            set
            {
                if (m_isOn == value)
                {
                    return;
                }
                m_isOn = value;
                onValueChanged.Invoke(m_isOn);
            }
        }

        /// <summary>A tap: flips isOn when active and interactable.</summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable())
            {
                isOn = !isOn;
            }
        }
    }
}
