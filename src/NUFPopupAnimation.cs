/*
 * On entering the animator state, tells the NUFFlowController on the same object that the popup
 * animation has started.
 */
using UnityEngine;

public class NUFPopupAnimation : StateMachineBehaviour {
   public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
      NUFFlowController controller = animator.GetComponent<NUFFlowController>();
      if(controller != null) {
         controller.OnPopupAnimationStart();
      }
   }
}
