/*
 * Animator state behaviours that relay state entry and exit to a controller component on the
 * Animator's own object, doing nothing when that component is missing. Card store, inbox, city
 * hub, multiplayer hub, energy popup and PCubed error states report to NUFEventController. Popup
 * and screen states report to NUFUIFlowController.
 */
using UnityEngine;

public class NUFCardStoreEnterBehaviour : StateMachineBehaviour {
	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		NUFEventController eventController = animator.GetComponent<NUFEventController>();
		if (eventController != null) {
			eventController.CardStoreVisible = true;
		}
	}
}

/// <summary>
/// Leaving the card store clears the visibility flag before OnCityHubEntered runs, so that call
/// sees the store as closed; the inbox exit follows the same order.
/// </summary>
public class NUFCardStoreExitBehaviour : StateMachineBehaviour {
	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		NUFEventController eventController = animator.GetComponent<NUFEventController>();
		if (eventController != null) {
			eventController.CardStoreVisible = false;
			eventController.OnCityHubEntered();
		}
	}
}

/// <summary>
/// Entering the city hub makes the same call that the card store and inbox exits make.
/// </summary>
public class NUFCityHubBehaviour : StateMachineBehaviour {
	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		NUFEventController eventController = animator.GetComponent<NUFEventController>();
		if(eventController != null) {
			eventController.OnCityHubEntered();
		}
	}
}

public class NUFEnergyPopupBehaviour : StateMachineBehaviour {
	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		NUFEventController eventController = animator.GetComponent<NUFEventController>();
		if (eventController != null) {
			eventController.OnEnergyPopupLaunched();
		}
	}
}

/// <summary>
/// The flag is set on entry and cleared only by NUFInboxExitBehaviour, so both behaviours must be
/// on the inbox states for the flag to clear.
/// </summary>
public class NUFInboxEnterBehaviour : StateMachineBehaviour {
   public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
      NUFEventController eventController = animator.GetComponent<NUFEventController>();
      if(eventController != null) {
         eventController.InboxVisible = true;
      }
   }
}

public class NUFInboxExitBehaviour : StateMachineBehaviour {
   public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
      NUFEventController eventController = animator.GetComponent<NUFEventController>();
      if(eventController != null) {
         eventController.InboxVisible = false;
         eventController.OnCityHubEntered();
      }
   }
}

public class NUFMultiplayerHubBehaviour : StateMachineBehaviour {
	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		NUFEventController eventController = animator.GetComponent<NUFEventController>();
		if (eventController != null) {
			eventController.OnMultiplayerHubEntered();
		}
	}
}

public class NUFPCubedErrorBehaviour : StateMachineBehaviour {
	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		NUFEventController eventController = animator.GetComponent<NUFEventController>();
		if (eventController != null) {
			eventController.OnPCubedError();
		}
	}
}

/// <summary>
/// Opening a popup counts as leaving the current screen, so the step definitions run their exit
/// handling while the popup covers it.
/// </summary>
public class NUFPopupEnterBehaviour : StateMachineBehaviour {
   public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
      NUFUIFlowController controller = animator.GetComponent<NUFUIFlowController>();
      if(controller != null) {
         controller.OnExitScreen();
      }
   }
}

/// <summary>
/// Closing the popup re-enters the screen underneath, so the step definitions receive OnEnterScreen
/// again.
/// </summary>
public class NUFPopupExitBehaviour : StateMachineBehaviour {
   public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
      NUFUIFlowController controller = animator.GetComponent<NUFUIFlowController>();
      if(controller != null) {
         controller.OnEnterScreen();
      }
   }
}

/// <summary>
/// Placed on screen states so their steps are told when the screen is entered and left. A popup in
/// between adds an extra exit and enter pair.
/// </summary>
public class NUFScreenBehaviour : StateMachineBehaviour {
   public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
      NUFUIFlowController controller = animator.GetComponent<NUFUIFlowController>();
      if(controller != null) {
         controller.OnEnterScreen();
      }
   }

   public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
      NUFUIFlowController controller = animator.GetComponent<NUFUIFlowController>();
      if(controller != null) {
         controller.OnExitScreen();
      }
   }
}
