/*
 * Hands this object's Animation component to the game context's animation manager on Start, when
 * that manager exists.
 */
using UnityEngine;

public class RegisterAnimation : MonoBehaviour 
{
	private Animation m_anim;

	void Awake ()
	{
		m_anim = GetComponent<Animation>();
	}

	void Start ()
	{
		AnimationManager animMan = GameContext.Instance.AnimationManager;
		if(animMan != null)
		{
			animMan.RegisterAnimation(m_anim);
		}
	}
}
