using UnityEngine;

/// <summary>
/// This will allow us to set UnityAnimator's parameters via UnityEngine.UI.Button's ScriptableCallback
/// </summary>
[RequireComponent(typeof(Animator))]
public class AnimatorTrigger : MonoBehaviour
{
	public Animator Animator { get; set; }

	void Awake()
	{
		// Cached once in Awake; a trigger set on a missing animator is silently ignored.
		Animator = gameObject.GetComponent<Animator>();
	}
	
	public void SetTrigger(string trigger)
	{
		if(Animator != null)
		{
			Animator.SetTrigger(trigger);
		}
	}
}
