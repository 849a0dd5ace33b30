// Stand-in for UnityEngine.EventSystems.EventSystem (engine not present): the current event system and its selection; no input is polled.
namespace UnityEngine.EventSystems
{
    /// <summary>The scene's event system: remembers the selected object.</summary>
    public class EventSystem : UIBehaviour
    {
        private GameObject m_currentSelected;

        /// <summary>The enabled event system, or null.</summary>
        public static EventSystem current
        {
            get;
            set;
        }

        /// <summary>The selected object, or null.</summary>
        public GameObject currentSelectedGameObject
        {
            get { return m_currentSelected; }
        }

        /// <summary>Selects the object (null clears the selection).</summary>
        public void SetSelectedGameObject(GameObject selected)
        {
            m_currentSelected = selected;
        }

        private void OnEnable()
        {
            current = this;
        }

        private void OnDisable()
        {
            if (current == this)
            {
                current = null;
            }
        }
    }

    /// <summary>Data handed to event handlers.</summary>
    public class BaseEventData
    {
        /// <summary>Creates data for the given event system (may be null).</summary>
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    /// <summary>Data of a pointer (touch) event.</summary>
    public class PointerEventData : BaseEventData
    {
        /// <summary>Creates pointer data for the given event system (may be null).</summary>
        public PointerEventData(EventSystem eventSystem)
            : base(eventSystem)
        {
        }

        /// <summary>Screen position of the pointer.</summary>
        public Vector2 position
        {
            get;
            set;
        }
    }
}
