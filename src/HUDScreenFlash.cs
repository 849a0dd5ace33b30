/*
 * Plays the screen flash state on the assigned animator when called.
 */
using UnityEngine;

public class HUDScreenFlash : MonoBehaviour 
{
	public Animator Animator;

	public void Play()
	{
		Animator.Play("screen_flash_anim");
	}
}
