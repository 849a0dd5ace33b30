/*
 * Opens and closes the debug menu with a four-finger touch and notifies listeners. DebugTrigger
 * counts active touches each frame and toggles on the frame the count rises to Threshold.
 * DebugTriggerListener panels under it subscribe in Awake and unsubscribe in OnDestroy. They
 * rebuild their text only when told the menu is enabled.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(VisualContent))]
public class DebugTrigger : MonoBehaviour
{
	private const int Threshold = 4;

	private int NumFingers { get; set; }

	private bool Enabled { get; set; }

	public event Action<bool> OnDebugMenuEnabled;

	private void Awake()
	{
		gameObject.SetActive(true);
	}

	private void Start()
	{
		gameObject.SetVisible(false);

		Enabled = false;
	}

	/// <summary>
	/// Toggles the menu once each time the number of touching fingers reaches Threshold.
	/// </summary>
	private void Update()
	{
		int numFingers = GetNumFingers();
		// Only the frame on which the count changes to exactly 4 toggles. Holding four fingers, or
		// going from 4 to 5, does nothing.
		if(numFingers != NumFingers && numFingers == Threshold)
		{
			Enabled = !Enabled;
			gameObject.SetVisible(Enabled);
			RefreshAll();
		}
		NumFingers = numFingers;
	}

	/// <summary>
	/// Tells the panels whether the menu is open; they refresh when it is.
	/// </summary>
	public void RefreshAll()
	{
		if(OnDebugMenuEnabled != null)
		{
			OnDebugMenuEnabled(Enabled);
		}
	}

	private int GetNumFingers()
	{
		int count = 0;

		foreach(var touch in Input.touches)
		{
			// Ended and cancelled touches are leaving the screen this frame, so they are not
			// counted.
			if(touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled)
			{
				++count;
			}
		}

		return count;
	}
}
public abstract class DebugTriggerListener :MonoBehaviour
{
	protected abstract void Refresh();
	
	private void Awake()
	{
		var trigger = GetComponentInParent<DebugTrigger>();
		if (trigger != null)
		{
			trigger.OnDebugMenuEnabled += OnDebugMenuEnabled;
		}
	}

	private void OnDestroy()
	{
		var trigger = GetComponentInParent<DebugTrigger>();
		if (trigger != null)
		{
			trigger.OnDebugMenuEnabled -= OnDebugMenuEnabled;
		}
	}
	
	protected virtual void OnDebugMenuEnabled(bool enabled)
	{
		if (enabled == true)
		{
			Refresh();
		}
	}
}
