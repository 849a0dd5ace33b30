/*
 * Fires a UnityEvent set in the Inspector whenever this component is enabled.
 */
using UnityEngine;
using UnityEngine.Events;

public class InvokeOnEnable : MonoBehaviour
{
	public UnityEvent Events;

	void OnEnable()
	{
		Events.Invoke();
	}
}
