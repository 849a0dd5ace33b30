using UnityEngine;

//An update during the exit of a state can turn the input shield back on
public class EnableInputShield : StateMachineBehaviour
{
    public bool DoOnStateEnter = true;
    public bool DoOnStateExit  = true;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (DoOnStateEnter)
        {
            InputShield.DisableInputShield();
        }

    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (DoOnStateExit)
        {
            InputShield.EnableInputShield();
        }
    }
}
