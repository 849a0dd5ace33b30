/*
 * On leaving the hit sub-state machine, clears the hit01–hit03 and hit_execute flags set by
 * MonsterAnimation.PlayHitAnimation, then notifies the battle controller.
 */
using UnityEngine;

public class MonsterHit : StateMachineBehaviour
{
	public override void OnStateMachineExit( Animator animator, int stateMachinePathHash )
	{
		animator.SetBool("hit01", false);
		animator.SetBool("hit02", false);
		animator.SetBool("hit03", false);
		animator.SetBool("hit_execute", false);
		
		GameContext.Instance.Controller.OnMonsterHitExecuteAnimationFinished();
	}
}
