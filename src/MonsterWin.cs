/*
 * When the win state exits on layer 0 only, clears the win flag and has the controller run
 * OnGameOverAnimationFinish, by name through Invoke, after GameOverWinAnimationDelay seconds.
 */
using UnityEngine;

public class MonsterWin : StateMachineBehaviour
{
	public override void OnStateExit( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
	{
		if (layerIndex == 0)
		{
			animator.SetBool("win", false);
			
			BattleController controller = GameContext.Instance.Controller;
			controller.Invoke("OnGameOverAnimationFinish", controller.GameOverWinAnimationDelay);
		}
	}
}
