/*
 * Drives a monster Animator from test buttons. OnEnable points every AnimStateSFX behaviour at
 * SFXRoot. The other methods set the triggers, ints and bools for the charge, execute, end and hit
 * sequences chosen by the public fields.
 */
using UnityEngine;

public class TestMonsterAnims : MonoBehaviour
{
	public Animator MonsterAnimator;

	[AudioEvent(true, false)]
	public string SFXRoot;

	public int Attack;
	public int AttackFeedback;

	public int Hit;
	public int HitFeedback;

	public void OnEnable()
	{
		AnimStateSFX[] sfx = MonsterAnimator.GetBehaviours<AnimStateSFX>();
		{
			foreach (AnimStateSFX scrpt in sfx)
			{
				scrpt.EventPath = SFXRoot;	
			}
		}
	}

	public void ChargeAttack()
	{
		// Only Attack values 1 and 2 have a charge trigger. Any other value leaves the animator
		// unchanged.
		if (Attack == 1)
		{
			MonsterAnimator.SetTrigger("attack_01_charge");
		}
		if (Attack == 2)
		{
			MonsterAnimator.SetTrigger("attack_02_charge");
		}
	}

	public void ExecuteAttack()
	{
		MonsterAnimator.SetTrigger("attack_execute");
	}

	public void EndAttack()
	{
		MonsterAnimator.SetInteger("attack_feedback", AttackFeedback);
		MonsterAnimator.SetBool("attack_end", true);
	}

	public void PlayHit()
	{
		MonsterAnimator.SetInteger("hit_feedback", HitFeedback);
		// Exactly one of hit01 to hit03 is true when Hit is 1, 2 or 3, and all three are false
		// otherwise. They are set before hit_execute, so the triggered transition sees the chosen
		// variant.
		MonsterAnimator.SetBool("hit01", Hit == 1);
		MonsterAnimator.SetBool("hit02", Hit == 2);
		MonsterAnimator.SetBool("hit03", Hit == 3);
		MonsterAnimator.SetTrigger("hit_execute");
	}
}
