/*
 * Shows a value as a filled bar by moving one anchor edge of this RectTransform. The other edge is
 * left as it is.
 */
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
public class AnimatedAnchorValue : AnimatedValue
{
	public UnityEngine.UI.Slider.Direction Direction;

	public override void UpdateDisplay()
	{
		RectTransform trans = ((RectTransform)transform);

		// With min 0, max 200 and value 50, this gives 0.25. BottomToTop then sets anchorMax.y to
		// 0.25, and TopToBottom sets anchorMin.y to 0.75.
		float normalisedValue = Mathf.InverseLerp(CurrentMin, CurrentMax, CurrentValue);
		normalisedValue = Mathf.Clamp(normalisedValue, 0.0f, 1.0f);

		switch (Direction)
		{
			case UnityEngine.UI.Slider.Direction.BottomToTop:
				trans.anchorMax = trans.anchorMax.SetY(normalisedValue);
				break;
			case UnityEngine.UI.Slider.Direction.TopToBottom:
				trans.anchorMin = trans.anchorMin.SetY(1.0f - normalisedValue);
				break;
			case UnityEngine.UI.Slider.Direction.LeftToRight:
				trans.anchorMax = trans.anchorMax.SetX(normalisedValue);
				break;
			case UnityEngine.UI.Slider.Direction.RightToLeft:
				trans.anchorMin = trans.anchorMin.SetX(1.0f - normalisedValue);
				break;
		}
	}
}
