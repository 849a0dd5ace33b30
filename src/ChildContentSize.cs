/*
 * Reports the preferred width and height of its first child to Unity's layout system while that
 * child is active. Its minimum and flexible sizes are zero, so a parent layout sizes this object
 * to the child's content.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChildContentSize : MonoBehaviour, ILayoutElement
{
	public Vector2 PreferredSize;//set from child layout element

	public bool ChildIsActive
	{
		get { return transform.childCount > 0 && transform.GetChild(0).gameObject.activeSelf; }
	}
	
	public void CalculateLayoutInputHorizontal()
	{
		// When the child is missing or inactive, the last measured size is kept rather than reset
		// to zero.
		if(ChildIsActive)
		{
			PreferredSize = PreferredSize.SetX(LayoutUtility.GetPreferredWidth(transform.GetChild(0) as RectTransform));
		}
	}
	public void CalculateLayoutInputVertical()
	{
		if(ChildIsActive)
		{
			PreferredSize = PreferredSize.SetY(LayoutUtility.GetPreferredHeight(transform.GetChild(0) as RectTransform));
		}
	}
	
	public float flexibleHeight {get{return 0.0f;}}
	public float flexibleWidth {get{return 0.0f;}}
	public int layoutPriority {get{return 0;}}
	public float minHeight {get{return 0.0f;}}
	public float minWidth {get{return 0.0f;}}
	public float preferredHeight {get{return PreferredSize.y;}}
	public float preferredWidth {get{return PreferredSize.x;}}
}
