/*
 * On entering its state machine, picks a sporadic idle index from 0 to NumAnimations − 1 (integer
 * Random.Range excludes the maximum) and writes it to IdleSporadic.
 */
using UnityEngine;

public class MonsterUIIdlesSporadicTransition : StateMachineBehaviour
{
	public int NumAnimations;
	
	public override void OnStateMachineEnter( Animator animator, int stateMachinePathHash )
	{
		animator.SetInteger("IdleSporadic", Random.Range(0, NumAnimations));
	}
}
