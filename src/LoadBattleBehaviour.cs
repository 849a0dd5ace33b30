/*
 * An animator state behaviour that loads the battle scene when its state is entered.
 */
using UnityEngine;

public class LoadBattleBehaviour : StateMachineBehaviour
{
	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		SceneLoaderMemory.LoadBattleScreen();
	}
}
