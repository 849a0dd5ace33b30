/*
 * Receives events from the sibling Animator's clips and forwards them. When the intro ends, input
 * starts. When the outro ends, Parent is destroyed and the manager is told. On completion the
 * manager is asked for feedback, which triggers "success" or "fail"; for any other result the
 * "outro" state is played directly.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class InteractionAnimEvents : AnimEvents
{
	public GameObject Parent;
	public InteractionComponent Interaction;
	
	public void OnIntroFinished() { Interaction.StartInput(); }
	public void OnOutroFinished() { Destroy(Parent); GameContext.Instance.InteractionsManager.OnInteractionDestroyed(Interaction); }
	
	public void OnInteractionCompleted(float percentage)
	{
		Animator animator = GetComponent<Animator>();
		
		var result = GameContext.Instance.InteractionsManager.OnInteractionCompleted(Interaction, percentage);
		
		switch (result)
		{
			case InteractionsManager.InteractionFeedback.Success: 
				animator.SetTrigger("success");
				break;
			case InteractionsManager.InteractionFeedback.Failure: 
				animator.SetTrigger("fail");
				break;
			default:
				animator.Play("outro");
				break;
		}
	}
}
