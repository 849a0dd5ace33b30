/*
 * Tells the battle controller that the monster's attack-execute animation has finished when the
 * animator leaves this sub-state machine.
 */
using UnityEngine;

public class MonsterAttack : StateMachineBehaviour
{
	public override void OnStateMachineExit( Animator animator, int stateMachinePathHash )
	{
		GameContext.Instance.Controller.OnMonsterAttackExecuteAnimationFinished();
	}
}
