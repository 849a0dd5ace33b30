/*
 * Tells CardRevealAnimationController when the animator state carrying this behaviour is entered
 * and left. It passes the UIRoot on the animator's own GameObject and sends nothing if there is
 * none.
 */
using UnityEngine;

public class CardRevealBehaviour : StateMachineBehaviour 
{

    #region Methods
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        UIRoot uiRoot = animator.GetComponent<UIRoot>();
        if(uiRoot != null)
        {
            CardRevealAnimationController.OnCardRevealedStart(uiRoot);
        }
    }

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        UIRoot uiRoot = animator.GetComponent<UIRoot>();
        if(uiRoot != null)
        {
            CardRevealAnimationController.OnCardRevealedFinished(uiRoot);
        }
    }
    #endregion // Methods
}
