/*
 * When a state on the base layer is entered, plays the state called Name on every other animator
 * layer to keep them in step.
 */
using UnityEngine;

public class SyncAnimatorStateBehaviour : StateMachineBehaviour
{
    public string Name;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (layerIndex == 0)
        {
            for (int i = 1; i < animator.layerCount; ++i)
                animator.Play(Name, i);
        }
    }
}
