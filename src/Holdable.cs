/*
 * Tells taps apart from holds on a UI element. Update times how long the pointer is down; once it
 * passes HoldTime, the element is held, OnHeld fires and the shared s_isHolding flag is set. In
 * PreventDragWhenHeld mode, dragging is also disabled for every Draggable until release. Pointer
 * up fires OnReleased after a hold or OnTapped after a short press. Entering another Holdable
 * during a hold makes that one held at once, so a hold can slide across elements.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class Holdable : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerEnterHandler, IPointerExitHandler
{
	public enum DragAction
	{
		ReleaseOnDrag,
		PreventDragWhenHeld
	}

	public float HoldTime = 0.5f;
	public DragAction ActionOnDrag = DragAction.PreventDragWhenHeld;

	[HideInInspector]
	public bool AllowTap = true;
	[HideInInspector]
	public bool AllowHold = true;

	public UnityEvent OnTapped;
	public UnityEvent OnHeld;
	public UnityEvent OnReleased;

	public UnityEvent OnFuriousTap;

	private bool m_isHeld;

	private bool m_isPointerDown;
	private float m_heldTimer;

	private int m_tapCount = 0;
	/// <summary>
	/// Shared by every instance, so a hold begun on one element carries over to others the pointer
	/// enters.
	/// </summary>
	private static bool s_isHolding = false;

	private void OnEnable()
	{
		m_isHeld = false;
		m_isPointerDown = false;
		m_tapCount = 0;
	}

	private void Update()
	{
		if (m_isPointerDown && !m_isHeld)
		{
			m_heldTimer += Time.deltaTime;
			// The comparison is strict, so the hold triggers on the first frame the timer exceeds
			// HoldTime.
			if (m_heldTimer > HoldTime)
			{
				m_isHeld = true;
				if (AllowHold)
				{
					OnHeld.Invoke();
				}

				s_isHolding = true;
				if (ActionOnDrag == DragAction.PreventDragWhenHeld)
				{
					Draggable.AllowDragging = false;
				}
			}
		}
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		m_isPointerDown = true;
		m_heldTimer = 0.0f;
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		if (!m_isPointerDown) return;

		if (m_isHeld)
		{
			OnReleased.Invoke();
		}
		else if (m_heldTimer < HoldTime)
		{
			// Every short press is counted, but the count is checked only when tapping is
			// disabled.
			m_tapCount++;

			if (AllowTap)
			{
				OnTapped.Invoke();
			}
			else if (m_tapCount >= 6 && OnFuriousTap != null)
			{
				// With AllowTap off, the sixth short press fires this event and resets the
				// counter.
				OnFuriousTap.Invoke();
				m_tapCount = 0;
			}
		}

		m_isPointerDown = false;
		m_isHeld = false;
		m_heldTimer = 0.0f;

		if (ActionOnDrag == DragAction.PreventDragWhenHeld)
		{
			Draggable.AllowDragging = true;
		}

		s_isHolding = false;
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		if (s_isHolding)
		{
			// Setting the timer to HoldTime together with m_isHeld keeps Update from firing OnHeld
			// a second time.
			m_heldTimer = HoldTime;
			m_isHeld = true;
			m_isPointerDown = true;

			if (AllowHold)
			{
				OnHeld.Invoke();
			}
		}
	}

	/// <summary>
	/// Exit releases this element but leaves s_isHolding set, so the next Holdable entered takes
	/// over the hold.
	/// </summary>
	public void OnPointerExit(PointerEventData eventData)
	{
		if (m_isHeld)
		{
			OnReleased.Invoke();
		}

		m_isPointerDown = false;
		m_isHeld = false;
		m_heldTimer = 0.0f;
	}

	#region Handling Drag
	public void OnBeginDrag(PointerEventData eventData)
	{
		// Only ReleaseOnDrag lets a drag cancel the hold and clear the shared flag here.
		if (ActionOnDrag != DragAction.ReleaseOnDrag)
			return;

		if (m_isHeld)
		{
			OnReleased.Invoke();
		}

		m_isPointerDown = false;
		m_isHeld = false;
		m_heldTimer = 0.0f;
		s_isHolding = false;
	}

	public void OnDrag(PointerEventData eventData)
	{

	}

	public void OnEndDrag(PointerEventData eventData)
	{
		// In PreventDragWhenHeld mode, ending a drag while the hold flag is still set clears it
		// and turns dragging back on.
		if (s_isHolding)
		{
			// Just in case it wasn't cleared, clear the holding.
			s_isHolding = false;

			if (ActionOnDrag == DragAction.PreventDragWhenHeld)
			{
				Draggable.AllowDragging = true;
			}
		}
	}
	#endregion
}
