/*
 * Sets this RectTransform's width, height or both to the sizeDelta of the nearest parent Canvas,
 * chosen by two serialized flags. It marks those axes as driven so the editor locks them. The size
 * is reapplied on enable and whenever either flag is set. Update does nothing, so later canvas
 * changes only show up after RefreshDimensions is called.
 */
using UnityEngine;
using MelriLor.Core;

[ExecuteInEditMode]
[RequireComponent(typeof(RectTransform))]
public class InheritScreenDimensions : MonoBehaviour
{
	[SerializeField][HideInInspector] private bool m_inheritWidth = false;
	[SerializeField][HideInInspector] private bool m_inheritHeight = false;

	private DrivenRectTransformTracker DrivenRectTransformTracker;
	private Vector2 m_currentScreenDimensions;

	[ExposeProperty]
	public bool InheritWidth
	{
		get { return m_inheritWidth; }
		// Setting one flag also reapplies the other axis, because both setters go through the
		// two-flag refresh.
		set { RefreshDimensions(value, m_inheritHeight); }
	}

	[ExposeProperty]
	public bool InheritHeight
	{
		get { return m_inheritHeight; }
		set { RefreshDimensions(m_inheritWidth, value); }
	}
	
	void OnEnable()
	{
		RefreshDimensions();
		m_currentScreenDimensions = RootCanvasDimensions;
	}

	void OnDisable()
	{
		DrivenRectTransformTracker.Clear();
	}

	void Update()
	{
	}
	
	public void RefreshDimensions()
	{
		RefreshDimensions(m_inheritWidth, m_inheritHeight);
	}

	private void RefreshDimensions(bool width, bool height)
	{
		RectTransform node = transform as RectTransform;

		// When a flag is off, that axis keeps its current size rather than being restored.
		if(width)
		{
			node.sizeDelta = node.sizeDelta.SetX(RootCanvasDimensions.x);
		}
		m_inheritWidth = width;

		if(height)
		{
			node.sizeDelta = node.sizeDelta.SetY(RootCanvasDimensions.y);
		}
		m_inheritHeight = height;
		
		// The tracker is cleared first, so an axis whose flag was turned off stops being driven.
		DrivenRectTransformTracker.Clear();
		if (m_inheritWidth && m_inheritHeight)
		{
			DrivenRectTransformTracker.Add(gameObject, node, DrivenTransformProperties.SizeDelta);
		}
		else if (m_inheritWidth)
		{
			DrivenRectTransformTracker.Add(gameObject, node, DrivenTransformProperties.SizeDeltaX);
		}
		else if (m_inheritHeight)
		{
			DrivenRectTransformTracker.Add(gameObject, node, DrivenTransformProperties.SizeDeltaY);
		}
	}

	private Vector2 RootCanvasDimensions
	{
		get
		{
			Canvas root = gameObject.GetComponentInParent<Canvas>();
			if (root != null)
			{
				RectTransform canvas = root.transform as RectTransform;
				return canvas.sizeDelta;
			}

			// With no Canvas above, zero is returned, so any enabled axis gets a size of zero.
			return Vector2.zero;
		}
	}
}
