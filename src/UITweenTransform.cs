/*
 * Animates this RectTransform from the position and rotation captured in Begin back to anchored
 * position zero and identity rotation. The move takes Duration seconds and is shaped by animCurve.
 * An ElapsedTime of -1 means idle, and the component disables itself when the time is up.
 */
using UnityEngine;

public class UITweenTransform : MonoBehaviour
{
	private float ElapsedTime { get; set; }
	private Vector2 InitialPosition { get; set; }
	private Quaternion InitialRotation { get; set; }

	public float				Duration;
	public AnimationCurve		animCurve;

	void Awake()
	{
		ElapsedTime = -1.0f;
	}

	void LateUpdate()
	{
		if(ElapsedTime >= 0f)
		{
			ElapsedTime += Time.deltaTime;

			// Clamping keeps the curve input within 0..1 even when the last frame overshoots
			// Duration.
			float Alpha = Mathf.Clamp(ElapsedTime / Duration, 0f, 1f);
			Tween(animCurve.Evaluate(Alpha));

			if(ElapsedTime >= Duration)
			{
				ElapsedTime = -1f;
				enabled = false;
			}
		}
	}

	private void Tween(float percentage)
	{
		RectTransform rt = gameObject.GetComponent<RectTransform>();

		rt.anchoredPosition = Vector2.Lerp(InitialPosition, Vector2.zero, percentage);
		rt.localRotation = Quaternion.Lerp(InitialRotation, Quaternion.identity, percentage);
	}

	// __________________________________________________
	// - Input Event
	public void Begin()
	{
		ElapsedTime = 0f;
		enabled = true;

		RectTransform rt = gameObject.GetComponent<RectTransform>();

		InitialPosition = rt.anchoredPosition;
		InitialRotation = rt .localRotation;
	}
}
