/*
 * Sets this object's local scale to cancel out a given canvas's scaling, and runs in edit mode
 * too. With a CanvasScaler, the factor comes from the reference resolution and the screen size.
 * Without one, each axis of the canvas's local scale is inverted.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class InverseScaleTransform : MonoBehaviour
{
	public RectTransform	Canvas;

	private DrivenRectTransformTracker DrivenRectTransformTracker;

	void OnEnable()
	{
		UpdateScale();
	}

	void OnDisable()
	{
		DrivenRectTransformTracker.Clear();
	}

	void Update()
	{
		if(Canvas != null && Canvas.hasChanged)
		{
			UpdateScale();
		}
	}

	private void UpdateScale()
	{
		DrivenRectTransformTracker.Clear();

		if(Canvas != null)
		{
			CanvasScaler cs = Canvas.gameObject.GetComponent<CanvasScaler>();

			if(cs != null)
			{
				float widthWeight = 1f - cs.matchWidthOrHeight;
				float referenceSize = widthWeight * cs.referenceResolution.x + cs.matchWidthOrHeight * cs.referenceResolution.y;
				float screenSize = widthWeight * Screen.width + cs.matchWidthOrHeight * Screen.height;
				// For example, a match of 0, a reference width of 1080 and a screen width of 2160
				// give s = 0.5.
				float s = referenceSize / screenSize;
				Vector3 scaleVector = new Vector3(s, s, s);

				transform.localScale = scaleVector;
			}
			else 
			{
				Vector3 localScale = Canvas.localScale;
				// An axis with zero scale stays zero instead of dividing by zero.
				localScale.x = localScale.x != 0 ? 1f / localScale.x : 0;
				localScale.y = localScale.y != 0 ? 1f / localScale.y : 0;
				localScale.z = localScale.z != 0 ? 1f / localScale.z : 0;
				transform.localScale = localScale;
			}

			RectTransform rt = transform as RectTransform;
			if(rt != null)
			{
				DrivenRectTransformTracker.Add(gameObject, rt, DrivenTransformProperties.Scale);
			}
		}
	}
}
