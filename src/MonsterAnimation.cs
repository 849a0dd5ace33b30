/*
 * Drives the monster model's Animator and battle portrait from battle state, using the Animator
 * and Target that GameMonster assigns. Idle pose and portrait follow one rule: low health first,
 * then a negative buff of card origin, otherwise the default. The attack, hit and anticipation
 * methods set animator parameters, some chosen at random, and the hit flags set here are cleared
 * by MonsterHit.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class MonsterAnimation : MonoBehaviour
{
	public Animator Animator { get; set; }
	public TargetableComponent Target { get; set; }
	
	public float LowHealthPercentage;
	
	public float AttackFeedbackChancePercentage;
	public float AttackFeedbackPositivePercentage;
	public float AttackFeedbackNegativePercentage;
	
	public float HitFeedbackChancePercentage;
	
	public MonsterAttackResourceLibrary MonsterEffectsLibrary;
	
	public float AnticipateDelay;
	
	private enum Anticipate
	{
		Min = 0,
		Max = 3,
	}
	
	public enum Attack
	{
		Attack01 = 0,
		Attack02,
		Heal01
	}
	
	private enum AttackFeedbackPositive
	{
		Min = 1,
		Max = 3,
	}
	
	private enum AttackFeedbackNegative
	{
		Min = 1,
		Max = 3,
	}
	
	/// <summary>
	/// Clears all three idle flags first, so exactly one is true afterwards; only negative buffs of
	/// card origin count as a debuff.
	/// </summary>
	public void SetIdleState()
	{
		Animator.SetBool("idle01", false);
		Animator.SetBool("idle_low01", false);
		Animator.SetBool("idle_debuff01", false);
		
		if (Target.Health.Percentage <= LowHealthPercentage)
		{
			Animator.SetBool("idle_low01", true);
		}
		else if (Target.BuffList.Contains(Buff.BuffType.Negative, Buff.BuffOrigin.Card))
		{
			Animator.SetBool("idle_debuff01", true);
		}
		else
		{
			Animator.SetBool("idle01", true);
		}
	}
	
	public void SetPortraitState(Image portrait, MonsterBattlePortraits portraits)
	{
		// Uses the same checks in the same order as SetIdleState, so calling both together gives a
		// matching pose and portrait.
		if (Target.Health.Percentage <= LowHealthPercentage)
		{
			portrait.sprite = portraits.LowHP.LoadAs<Sprite>(true);
		}
		else if (Target.BuffList.Contains(Buff.BuffType.Negative, Buff.BuffOrigin.Card))
		{
			portrait.sprite = portraits.Debuffed.LoadAs<Sprite>(true);
		}
		else
		{
			portrait.sprite = portraits.Default.LoadAs<Sprite>(true);
		}
	}
	
	public void SetAttackFeedbackState( InteractionResult result )
	{
		if (result != null)
		{
			// A null result, a result below AttackFeedbackPositivePercentage, or a failed chance
			// roll each end with attack_feedback set to 0.
			int attackFeedbackAmount = 0;
			if (result.Percentage >= AttackFeedbackPositivePercentage)
			{
				// Integer Random.Range excludes its maximum, so this yields 1 or 2.
				attackFeedbackAmount = UnityEngine.Random.Range((int)AttackFeedbackPositive.Min, (int)AttackFeedbackPositive.Max);
			}
			
			// The roll is a float from 0 to 1, so the chance field works as a fraction: 0.3 gives
			// about a 30% chance.
			if (attackFeedbackAmount != 0 && UnityEngine.Random.Range(0.0f, 1.0f) <= AttackFeedbackChancePercentage)
			{
				Animator.SetInteger("attack_feedback", attackFeedbackAmount);
				return;
			}
		}
		
		Animator.SetInteger("attack_feedback", 0);
	}
	
	public void PlayAttackChargeAnimation()
	{
		Data.Card card = GameContext.Instance.AttackDeck.CurrentCard.GetComponent<CardPopulator>().Card;
		// An unknown card resource name logs an error in the library and falls back to Attack01.
		Attack attack = MonsterEffectsLibrary.GetAttackAnimation(card.Resource);
		switch (attack)
		{
		case Attack.Attack01: Animator.SetTrigger("attack01_charge"); break;
		case Attack.Attack02: Animator.SetTrigger("attack02_charge"); break;
		case Attack.Heal01: Animator.SetTrigger("heal01_charge"); break;
		}
		
		// Clears attack_end, which PlayAttackEndAnimation sets again.
		Animator.SetBool("attack_end", false);
	}
	
	public void PlayAttackExecuteAnimation()
	{
		Animator.SetTrigger("attack_execute");
	}
	
	public void PlayAttackEndAnimation()
	{
		Animator.SetBool("attack_end", true);
	}
	
	public void PlayAnticipate()
	{
		// Invoke calls PlayAnticipateDelayed by name after AnticipateDelay seconds.
		Invoke("PlayAnticipateDelayed", AnticipateDelay);
	}
	
	void PlayAnticipateDelayed()
	{
		// Yields 0, 1 or 2, because the integer maximum is excluded.
		int rand = UnityEngine.Random.Range((int)Anticipate.Min, (int)Anticipate.Max);
		Animator.SetInteger("anticipate", rand);
		Animator.SetTrigger("anticipate_execute");
	}
	
	public void PlayHitAnimation()
	{
		// Feedback fires with probability HitFeedbackChancePercentage (a fraction from 0 to 1) and
		// is 1 or -1 with equal odds; otherwise it is 0.
		if (UnityEngine.Random.Range(0.0f, 1.0f) <= HitFeedbackChancePercentage)
		{
			int feedback = -1;
			if (UnityEngine.Random.Range(0.0f, 1.0f) <= 0.5f)
			{
				feedback = 1;
			}
			Animator.SetInteger("hit_feedback", feedback);
		}
		else
		{
			Animator.SetInteger("hit_feedback", 0);
		}
		
		// randomly select which hit animation played
		const float RAND_MIN = 0.0f, RAND_MAX = 1.0f;
		const float HIT_01_THRESHOLD = 0.33f, HIT_02_THRESHOLD = 0.66f;
		float randFloat = UnityEngine.Random.Range(RAND_MIN, RAND_MAX);
		
		// For example, a roll of 0.5 is above 0.33 but not above 0.66, so hit02 is set; any roll
		// above 0.66 sets hit03.
		if (randFloat <= HIT_01_THRESHOLD)
		{
			Animator.SetBool("hit01", true);
		}
		else if(randFloat <= HIT_02_THRESHOLD)
		{
			Animator.SetBool("hit02", true);
		}
		else
		{
			Animator.SetBool("hit03", true);
		}
		
		Animator.SetBool("hit_execute", true);

		// The city is notified at the moment the hit animation is started.
		GameContext.Instance.City.OnMonsterHit();
	}
	
	public void ForceHitAnimation()
	{
		// Plays the hit01 state directly, bypassing the hit flags and their transitions.
		Animator.Play("hit01");
	}
	
	public void PlayMegazoneEnd()
	{
		Animator.SetTrigger("megazone_finished");
	}
	
	public void PlayWin()
	{
		SetIdleState();
		Animator.SetBool("win", true);
	}
	
	public void PlayLose()
	{
		Animator.SetBool("lose", true);
	}
}
