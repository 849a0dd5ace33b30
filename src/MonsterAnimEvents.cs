/*
 * Animation-event receivers on the monster model: the attack event advances the battle's current
 * event timeline. The lose event clears the "lose" flag before telling the controller that the
 * game-over animation has finished.
 */
using UnityEngine;

public class MonsterAnimEvents : AnimEvents
{
	public void PlayAttackEffect()
	{
		GameContext.Instance.Controller.EventTimelineManager.AdvanceCurrentTimeline();
	}
	
	public void PlayMegazoneEffect()
	{
	}
	
	public void OnGameOverLoseFinished()
	{
		Animator animator = GetComponent<Animator>();
		animator.SetBool("lose", false);
		
		GameContext.Instance.Controller.OnGameOverAnimationFinish();
	}
}
