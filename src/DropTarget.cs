using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class DropTarget : MonoBehaviour, IDropHandler
{
	public UnityEvent OnDraggableDropped;

	/// <summary>
	/// Only drops that come from a Draggable in progress count.
	/// </summary>
	public void OnDrop(PointerEventData eventData)
	{
		if (Draggable.CurrentDraggable != null)
		{
			OnDraggableDropped.Invoke();
		}
	}
}
