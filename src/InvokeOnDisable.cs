/*
 * Fires a UnityEvent set in the Inspector whenever this component is disabled.
 */
using UnityEngine;
using UnityEngine.Events;

public class InvokeOnDisable : MonoBehaviour
{
	public UnityEvent Events;

	void OnDisable()
	{
		if(Events != null)
		{
			Events.Invoke();
		}
	}
}
