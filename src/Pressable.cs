/*
 * Forwards pointer-down and pointer-up events from the UI event system to inspector-assigned
 * events, with no tap or hold timing.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class Pressable : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
	public UnityEvent OnPointerDownEvent;
	public UnityEvent OnPointerUpEvent;

	public void OnPointerDown(PointerEventData eventData)
	{
		OnPointerDownEvent.Invoke();
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		OnPointerUpEvent.Invoke();
	}
}
