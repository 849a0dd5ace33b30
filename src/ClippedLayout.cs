/*
 * Shows the children of a scroll view's content that overlap the visible viewport plus a buffer
 * margin, and hides the rest. It finds the nearest ScrollRect above its parent and listens for
 * scroll changes. Visibility is rechecked on every scroll, on re-parenting, and whenever the
 * ScrollRect's rect size changes between frames.
 */
using UnityEngine;
using UnityEngine.UI;

public class ClippedLayout : MonoBehaviour
{
	public bool IsHorizontal;
	public float BufferSize = 32.0f;

	private ScrollRect ScrollRect { get; set; }
	private Vector2 ClipSize { get; set; }

	void OnEnable()
	{
		if(transform.parent != null)
		{
			// Searching from the parent skips any ScrollRect on this object itself.
			ScrollRect = transform.parent.GetComponentInParent<ScrollRect>();
			if(ScrollRect)
			{
				ClipSize = ((RectTransform)ScrollRect.transform).rect.size;
				ScrollRect.onValueChanged.AddListener(OnScroll);
				Refresh();
			}
		}
	}

	void OnDisable()
	{
		if(ScrollRect)
		{
			ScrollRect.onValueChanged.RemoveListener(OnScroll);
		}
	}

	/// <summary>
	/// The listener moves from the old ScrollRect to the new one, so scrolling the old view no
	/// longer triggers refreshes.
	/// </summary>
	void OnTransformParentChanged()
	{
		if(ScrollRect)
		{
			ScrollRect.onValueChanged.RemoveListener(OnScroll);
		}

		ScrollRect = transform.parent.GetComponentInParent<ScrollRect>();
		if(ScrollRect)
		{
			ClipSize = ((RectTransform)ScrollRect.transform).rect.size;
			ScrollRect.onValueChanged.AddListener(OnScroll);
			Refresh();
		}
	}

	void Update()
	{
		if(!ScrollRect)
		{
			return;
		}

		Vector2 clipSize = ((RectTransform)ScrollRect.transform).rect.size;
		if (clipSize != ClipSize)
		{
			ClipSize = clipSize;
			Refresh();
		}
	}

	private void OnScroll(Vector2 pos)
	{
		Refresh();
	}

	public void Refresh()
	{
		float scrollSize = IsHorizontal ? ClipSize.x : ClipSize.y;

		Vector2 p = gameObject.rectTransform().anchoredPosition;
		float scrollPos = IsHorizontal ? p.x : p.y;
		float scrollMax = scrollPos + scrollSize;

		// With a content position of 100, a clip size of 400 and a buffer of 32, the tested window
		// becomes 68 to 532.
		scrollPos -= BufferSize;
		scrollMax += BufferSize;

		for(int i = 0; i < transform.childCount; ++i)
		{
			GameObject child = transform.GetChild(i).gameObject;

			// Child positions are negated before they are compared with the content position, and
			// each child spans its position plus or minus half its size.
			Vector2 pos = -child.rectTransform().anchoredPosition;
			Vector2 size = child.rectTransform().rect.size;

			float halfSize = (IsHorizontal ? size.x : size.y) * 0.5f;
			float p0 = IsHorizontal ? pos.x : pos.y;
			float min = p0 - halfSize;
			float max = p0 + halfSize;
			bool visible = max >= scrollPos && min <= scrollMax;
			if(child.IsVisible() != visible)
			{
				child.SetVisible(visible);
			}
		}
	}
}
