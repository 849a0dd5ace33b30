/*
 * Lets the pointer drag a UI element, which snaps back to its place and sibling order when
 * released. A drag starts only if both the static AllowDragging flag and CanDrag are set, and
 * CurrentDraggable keeps the last instance dragged. While dragging, the element stops blocking
 * raycasts, so targets underneath can receive the drop. It is also moved to the last sibling, so
 * it draws on top.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;

[RequireComponent(typeof(CanvasGroup))]
public class Draggable : MonoBehaviour, IPointerDownHandler, IEndDragHandler, IBeginDragHandler, IDragHandler, ILayoutIgnorer
{
	[Tooltip("User can drag object")]
	public bool CanDrag = true;

	public UnityEvent OnDragStarted;
	public UnityEvent OnDragStopped;

	public static bool AllowDragging = true;
	public static Draggable CurrentDraggable;

	private bool m_isDragging;
	private Vector3 m_previousPosition;
	private Vector3 m_dragOffset;

	private float m_scale;

	private int m_initialIndex;

	private void Awake()
	{
		// Converts screen pixels to a reference height of 1136; for example, on a 568-pixel-high
		// screen the scale is 2.
		m_scale = 1136f / Screen.height;
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		if (!enabled) return;

		m_previousPosition = transform.localPosition;
		// The offset is the start position minus the scaled pointer position. OnDrag adds the
		// scaled pointer back, so the element keeps the point where it was grabbed.
		m_dragOffset = m_previousPosition;
		m_dragOffset.x -= eventData.position.x * m_scale;
		m_dragOffset.y -= eventData.position.y * m_scale;
	}

	public void OnBeginDrag(PointerEventData eventData)
	{
		if (!enabled) return;

		if (AllowDragging && CanDrag)
		{
			m_isDragging = true;
			CurrentDraggable = this;

			GetComponent<CanvasGroup>().blocksRaycasts = false;

			m_initialIndex = transform.GetSiblingIndex();
			transform.SetAsLastSibling();

			OnDragStarted.Invoke();
		}
	}

	public void OnDrag(PointerEventData eventData)
	{
		if (!m_isDragging) return;
		if (!enabled) return;

		Vector3 dragPosition = m_dragOffset;
		dragPosition.x += eventData.position.x * m_scale;
		dragPosition.y += eventData.position.y * m_scale;
		transform.localPosition = dragPosition;
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		if (!m_isDragging) return;
		if (!enabled) return;

		m_isDragging = false;

		// The element always returns to its start position and index; what a drop does is left to
		// the OnDragStopped and drop-target listeners.
		transform.localPosition = m_previousPosition;
		transform.SetSiblingIndex(m_initialIndex);

		GetComponent<CanvasGroup>().blocksRaycasts = true;

		OnDragStopped.Invoke();
	}

	/// <summary>
	/// Returns true while dragging, so a parent layout group leaves the moved element alone.
	/// </summary>
	public bool ignoreLayout
	{
		get
		{
			return m_isDragging;
		}
	}
}
