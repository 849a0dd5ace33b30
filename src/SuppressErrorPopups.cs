using UnityEngine;

// This checks if we have an error, and if we do
// it sets the Suppressed bool on it.
// Why do we need this?
// Sometimes popups have hiding routines so even if they happen in quick succession,
// such as adding a popup to an array, then when it's done, calling the next one,
// the effect knows about the second one, regardless, so we need to suppress it.
public class SuppressErrorPopups : StateMachineBehaviour
{
    // overriding the settings on the statemachine from the editor.
    public bool SuppressOnStateEnter = false;
    public bool SuppressOnStateExit = false;

    public bool DoOnStateEnter = true;
    public bool DoOnStateExit = true;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (DoOnStateEnter)
        {
            ErrorMessage errorMessage = PopupHandler.GetErrorMessageObject();

            if (errorMessage != null)
            {
                errorMessage.Suppressed = SuppressOnStateEnter;
            }
        }
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (DoOnStateExit)
        {
            ErrorMessage errorMessage = PopupHandler.GetErrorMessageObject();

            if (errorMessage != null)
            {
                errorMessage.Suppressed = SuppressOnStateExit;
            }
        }
    }
}
