// Stand-in for UnityEngine.EventSystems handler interfaces and ExecuteEvents (engine not present): sends an event to the handlers on one object.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    /// <summary>Base of every event handler interface.</summary>
    public interface IEventSystemHandler
    {
    }

    /// <summary>Receives taps.</summary>
    public interface IPointerClickHandler : IEventSystemHandler
    {
        /// <summary>Called on a tap.</summary>
        void OnPointerClick(PointerEventData eventData);
    }

    /// <summary>Receives pointer presses.</summary>
    public interface IPointerDownHandler : IEventSystemHandler
    {
        /// <summary>Called when the pointer goes down.</summary>
        void OnPointerDown(PointerEventData eventData);
    }

    /// <summary>Receives pointer releases.</summary>
    public interface IPointerUpHandler : IEventSystemHandler
    {
        /// <summary>Called when the pointer goes up.</summary>
        void OnPointerUp(PointerEventData eventData);
    }

    /// <summary>Receives the pointer entering.</summary>
    public interface IPointerEnterHandler : IEventSystemHandler
    {
        /// <summary>Called when the pointer enters.</summary>
        void OnPointerEnter(PointerEventData eventData);
    }

    /// <summary>Receives the pointer leaving.</summary>
    public interface IPointerExitHandler : IEventSystemHandler
    {
        /// <summary>Called when the pointer leaves.</summary>
        void OnPointerExit(PointerEventData eventData);
    }

    /// <summary>Receives the start of a drag.</summary>
    public interface IBeginDragHandler : IEventSystemHandler
    {
        /// <summary>Called when a drag starts.</summary>
        void OnBeginDrag(PointerEventData eventData);
    }

    /// <summary>Receives drag moves.</summary>
    public interface IDragHandler : IEventSystemHandler
    {
        /// <summary>Called while dragging.</summary>
        void OnDrag(PointerEventData eventData);
    }

    /// <summary>Receives the end of a drag.</summary>
    public interface IEndDragHandler : IEventSystemHandler
    {
        /// <summary>Called when a drag ends.</summary>
        void OnEndDrag(PointerEventData eventData);
    }

    /// <summary>Receives a drop.</summary>
    public interface IDropHandler : IEventSystemHandler
    {
        /// <summary>Called when something is dropped on the object.</summary>
        void OnDrop(PointerEventData eventData);
    }

    /// <summary>Sends events to the handlers of an object.</summary>
    public static class ExecuteEvents
    {
        /// <summary>Calls one handler with the event data.</summary>
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        /// <summary>Calls OnPointerClick.</summary>
        public static EventFunction<IPointerClickHandler> pointerClickHandler
        {
            get { return (h, d) => h.OnPointerClick((PointerEventData)d); }
        }

        /// <summary>Calls OnPointerDown.</summary>
        public static EventFunction<IPointerDownHandler> pointerDownHandler
        {
            get { return (h, d) => h.OnPointerDown((PointerEventData)d); }
        }

        /// <summary>Calls OnPointerUp.</summary>
        public static EventFunction<IPointerUpHandler> pointerUpHandler
        {
            get { return (h, d) => h.OnPointerUp((PointerEventData)d); }
        }

        /// <summary>Calls OnPointerEnter.</summary>
        public static EventFunction<IPointerEnterHandler> pointerEnterHandler
        {
            get { return (h, d) => h.OnPointerEnter((PointerEventData)d); }
        }

        /// <summary>Calls OnPointerExit.</summary>
        public static EventFunction<IPointerExitHandler> pointerExitHandler
        {
            get { return (h, d) => h.OnPointerExit((PointerEventData)d); }
        }

        /// <summary>Calls OnBeginDrag.</summary>
        public static EventFunction<IBeginDragHandler> beginDragHandler
        {
            get { return (h, d) => h.OnBeginDrag((PointerEventData)d); }
        }

        /// <summary>Calls OnDrag.</summary>
        public static EventFunction<IDragHandler> dragHandler
        {
            get { return (h, d) => h.OnDrag((PointerEventData)d); }
        }

        /// <summary>Calls OnEndDrag.</summary>
        public static EventFunction<IEndDragHandler> endDragHandler
        {
            get { return (h, d) => h.OnEndDrag((PointerEventData)d); }
        }

        /// <summary>Calls OnDrop.</summary>
        public static EventFunction<IDropHandler> dropHandler
        {
            get { return (h, d) => h.OnDrop((PointerEventData)d); }
        }

        /// <summary>
        /// Calls the functor on every component of the active target that implements T (a
        /// Behaviour only when enabled). Returns whether any handled it.
        /// </summary>
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor)
            where T : IEventSystemHandler
        {
            if (target == null || !target.activeInHierarchy)
            {
                return false;
            }
            List<T> handlers = new List<T>();
            foreach (Component component in target.GetComponents<Component>())
            {
                Behaviour behaviour = component as Behaviour;
                if (component is T && (behaviour == null || behaviour.isActiveAndEnabled))
                {
                    handlers.Add((T)(object)component);
                }
            }
            foreach (T handler in handlers)
            {
                functor(handler, eventData);
            }
            return handlers.Count > 0;
        }
    }
}
