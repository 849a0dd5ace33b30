/*
 * Fires every configured UnityEvent whose Name matches the key passed to TriggerAnimationEvent.
 * Each fires at once when its Delay is zero or less, and otherwise from a coroutine after Delay
 * seconds. Calls are ignored while the component is disabled.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;

public class AnimEvents : MonoBehaviour
{
	public AnimEvent[]		Events;

	[System.Serializable]
	public class AnimEvent
	{
		public string		Name;
		public float		Delay;
		public UnityEvent	Event;
	}

	public void TriggerAnimationEvent(string key)
	{
		if(this.enabled)
		{
			foreach(AnimEvent ev in Events)
			{
				if(ev.Name == key)
				{
					if(ev.Delay <= 0.0f)
					{
						ev.Event.Invoke();
					}
					else
					{
						this.StartCoroutine(Invoke(ev));
					}
				}
			}
		}
	}


	private IEnumerator Invoke(AnimEvent ev)
	{
		yield return new WaitForSeconds(ev.Delay);

		ev.Event.Invoke();
	}
}
