/*
 * Dims or restores a fixed list of child images by changing only their alpha and keeping their
 * RGB. IsDim makes both directions idempotent, so repeated calls do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class ButtonDimChildren : MonoBehaviour
{
	public Image[] ChildrenImages;

	[HideInInspector]
	public bool IsDim;

	/// <summary>
	/// Restoring writes alpha 1.0, not the alpha an image had before, so an image that started
	/// translucent ends up opaque.
	/// </summary>
	public float Alpha = 0.5f;

	public void SetChildrenDim(bool doDim)
	{
		if (doDim)
		{
			DimChildren();
		}
		else
		{
			UnDimChildren();
		}
	}

	public void DimChildren()
	{
		if (IsDim)
		{
			return;
		}

		foreach (Image childImage in ChildrenImages)
		{
			childImage.color = new Color(childImage.color.r, childImage.color.g, childImage.color.b, Alpha);
		}
		IsDim = true;
	}
	
	public void UnDimChildren()
	{
		if (!IsDim)
		{
			return;
		}

		foreach (Image childImage in ChildrenImages)
		{
			childImage.color = new Color(childImage.color.r, childImage.color.g, childImage.color.b, 1.0f);
		}
		IsDim = false;
	}
}
