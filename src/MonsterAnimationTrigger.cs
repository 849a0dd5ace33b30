/*
 * Sets the named trigger on the first active Animator found on this object or its children, if
 * there is one.
 */
using UnityEngine;

public class MonsterAnimationTrigger : MonoBehaviour
{
	public void SetTrigger(string name)
	{
		Animator animator = GetComponentInChildren<Animator>();
		if (animator != null)
		{
			animator.SetTrigger(name);
		}
	}
}
