/*
 * Fires OnDoubleTapped when a second press comes within TimeThreshold seconds of the first. After
 * a double tap, ElapsedTime is set to -1, so the next press starts over.
 */
using UnityEngine;
using UnityEngine.Events;

public class DoubleTappable : MonoBehaviour 
{
	public float TimeThreshold;

	public UnityEvent OnDoubleTapped;

	[SerializeField]
	private float ElapsedTime;

	public void OnPressed()
	{
		if (ElapsedTime > 0.0f)
		{
			OnDoubleTapped.Invoke();
			ElapsedTime = -1.0f;
		}
		else
		{
			ElapsedTime = TimeThreshold;
		}
	}

	private void Update()
	{
		if (ElapsedTime >= 0.0f)
		{
			ElapsedTime -= Time.deltaTime;
		}
	}
}
