using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class DropTarget : MonoBehaviour, IDropHandler
{
	public UnityEvent OnDraggableDropped;

	/// <summary>
	/// Only drops that come from a Draggable in progress count. CurrentDraggable stays set after its
	/// drag ends, since a feeding confirmation reads it later; ignoreLayout holds only while it is dragged.
	/// </summary>
	public void OnDrop(PointerEventData eventData)
	{
		if (Draggable.CurrentDraggable != null && Draggable.CurrentDraggable.ignoreLayout)
		{
			OnDraggableDropped.Invoke();
		}
	}
}
