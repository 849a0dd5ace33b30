/*
 * When the attached state exits, turns back on the collect button in the BattleReports scene under
 * the UIRoot's Scenes. A missing UIRoot or a missing scene makes it do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class NUFBattleReportButtonBehaviour : StateMachineBehaviour
{
	public override void OnStateExit( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
	{
		UIRoot root = animator.GetComponent<UIRoot>();
		if (root != null)
		{
			GameObject battleReportsObj = root.Scenes.GetChildByName("BattleReports");
			if (battleReportsObj != null)
			{
				NUFBattleReportButtonReference reportReference = battleReportsObj.GetComponent<NUFBattleReportButtonReference>();
				reportReference.SetEnabled(true);
			}
		}
	}
}
