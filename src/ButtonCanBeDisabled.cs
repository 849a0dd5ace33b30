/*
 * Copies CanBeDisabled into the Animator bool parameter of the same name each time the object is
 * enabled.
 */
using UnityEngine;


[RequireComponent(typeof(Animator))]
public class ButtonCanBeDisabled : MonoBehaviour
{
	public bool CanBeDisabled;
	
	void OnEnable()
	{
		Animator animator = GetComponent<Animator>();
		animator.SetBool("CanBeDisabled", CanBeDisabled);
	}
}
