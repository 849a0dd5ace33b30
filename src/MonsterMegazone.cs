/*
 * Tells the battle controller that the megazone animation has finished when the animator leaves
 * this sub-state machine.
 */
using UnityEngine;

public class MonsterMegazone : StateMachineBehaviour
{
	public override void OnStateMachineExit( Animator animator, int stateMachinePathHash )
	{
		GameContext.Instance.Controller.OnMonsterMegazoneAnimationFinished();
	}
}
