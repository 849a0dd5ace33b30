/*
 * Runs a tutorial step as a sequence of actions and restores the screen around each one.
 * NUFStepDefinition keeps the index of the current action, starting at -1 so that the first
 * Advance sets up action 0. It fires animator triggers and holds back those with the delayed
 * prefix until the screen is entered. Advance cleans up the current action only when the caller is
 * one of its call-to-action objects or its popup has a button, then sets up the next action or
 * advances the profile when none is left. NUFAction hides objects in Setup, disables the screen's
 * other controls and shows the finger and popup in OnEnterScreen, and restores the recorded states
 * in Cleanup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class NUFStepDefinition : NUFAbstractStepDefinition
{
	public string[] Triggers;
	public NUFAction[] Actions;

	/// <summary>
	/// Triggers starting with this prefix are stored and fired, without the prefix, once the step's
	/// screen is entered.
	/// </summary>
	private const string DelayedTriggerPrefix = "nuf_delayed.";

	public NUFStepDefinition()
	{
		CurrentAction = -1;
		DelayedTriggers = new List<string>();
		OnScreen = false;
	}

	// Private Vars
	private List<string> DelayedTriggers { get; set; }
	private bool OnScreen { get; set; }

	// Public Functions

	public void OnEnterScreen(NUFFlowController flowController, bool activeDefinition)
	{
		OnScreen = true;
		// Only the active definition's action gets OnEnterScreen, and only when the index is in
		// range; before the first Advance it is -1.
		if (activeDefinition && 0 <= CurrentAction && CurrentAction < Actions.Length)
		{
			Actions[CurrentAction].OnEnterScreen(flowController, this);
		}

		Animator animator = flowController.GetComponent<Animator>();
		foreach (var delayedTrigger in DelayedTriggers)
		{
			// Strips the prefix; e.g. "nuf_delayed.Show" fires "Show".
			string trigger = delayedTrigger.Substring(DelayedTriggerPrefix.Length);
			animator.SetTrigger(trigger);
		}

		// Cleared so that delayed triggers fire only on the first screen entry after SetTriggers.
		DelayedTriggers.Clear();
	}

	public void OnExitScreen(NUFUIFlowController flowController, bool activeDefinition)
	{
		// Only the flag is cleared; the current action's disabled controls and finger stay until
		// its Cleanup.
		OnScreen = false;
	}

	public void SetTriggers(NUFFlowController flowController, string[] previousTriggers)
	{
		// Delayed triggers left from an earlier call are dropped before this step's list is
		// collected.
		DelayedTriggers.Clear();

		Animator animator = flowController.GetComponent<Animator>();
		foreach (var trigger in Triggers)
		{
			// Triggers also in previousTriggers are skipped; a null list skips none.
			if (previousTriggers == null || !previousTriggers.Contains(trigger))
			{
				if (trigger.StartsWith(DelayedTriggerPrefix))
				{
					DelayedTriggers.Add(trigger);
				}
				else
				{
					animator.SetTrigger(trigger);
				}
			}
		}
	}

	public void Advance(NUFFlowController flowController, GameObject caller)
	{
		if (0<=CurrentAction && CurrentAction < Actions.Length)
		{
			NUFAction action = Actions[CurrentAction];
			// The accepted callers are the trigger buttons, the call to action and the finder's
			// trigger buttons.
			var callToActions = new List<GameObject>(action.TriggerButtons);
			if (action.CallToAction != null)
			{
				callToActions.Add(action.CallToAction);
			}
			if (action.CallToActionFinder != null && action.CallToActionFinder.TriggerButtons != null)
			{
				callToActions.AddRange(action.CallToActionFinder.TriggerButtons);
			}
			// A press from any other object is ignored, unless the popup has its own button, in
			// which case any caller advances.
			if (!action.PopupOptions.HasButton && !callToActions.Contains(caller))
			{
				return;
			} 
			action.Cleanup(flowController, this);
		}

		// Example with three actions: each Advance sets up indices 0, 1 and 2 in turn; the fourth
		// moves the index to 3 and advances the profile's tutorial step instead.
		CurrentAction++;
		if (CurrentAction < Actions.Length)
		{
			// Reports CurrentAction - 1, the index just left; on the first call that is -1.
			AnalyticsManager.OnNUFStageSubStepCompleted(CurrentAction - 1);

			Actions[CurrentAction].Setup(flowController, this);
			// When the screen is already showing, the new action takes it over at once; otherwise
			// OnEnterScreen runs it later.
			if (OnScreen)
			{
				Actions[CurrentAction].OnEnterScreen(flowController, this);
			}
		}
		else
		{
			Profile.PlayerProfile.NUF.Advance();
		}
	}

	public void ForceDeactivate(NUFFlowController flowController)
	{
		// When no action is running, CurrentAction is left unchanged; otherwise it resets to -1 so
		// that the next Advance starts again at action 0.
		if (0 <= CurrentAction && CurrentAction < Actions.Length)
		{
			NUFAction action = Actions[CurrentAction];
			action.Cleanup(flowController, this);
			CurrentAction = -1;
		}
	}
}

[Serializable]
public partial class NUFAction
{
	/// <summary>
	/// Bit flags per object that record which of the four control kinds were enabled; e.g. Button |
	/// Draggable is 5.
	/// </summary>
	[Flags]
	private enum ButtonState
	{
		None = 0,
		Button = 1 << 0,
		Holdable = 1 << 1,
		Draggable = 1 << 2,
		Toggle = 1 << 3,
	}

	public string Text;
	public NUFPopup.PopupOptions PopupOptions;
	public NUFPointyFinger.FingerOptions PointyFingerOptions;
	public GameObject CallToAction;
	public NUFCallToAction CallToActionFinder;
	public GameObject[] TriggerButtons;
	public GameObject[] EnabledButtons;
	public GameObject[] HiddenObjects;

	public NUFAction()
	{
		DefaultButtonStates = new Dictionary<GameObject, ButtonState>();
		DefaultObjectStates = new Dictionary<GameObject, bool>();
	}

	// Private Vars
	private Dictionary<GameObject, ButtonState> DefaultButtonStates { get; set; }
	/// <summary>
	/// The active state of each hidden object before Setup, which Cleanup restores.
	/// </summary>
	private Dictionary<GameObject, bool> DefaultObjectStates { get; set; }

	// Public Functions

	public virtual void Setup(NUFController flowController, NUFBaseStepDefinition definition)
	{
		// Each hidden object must appear only once, because Dictionary.Add throws on a repeated
		// key.
		DefaultObjectStates.Clear();
		foreach (var obj in HiddenObjects)
		{
			if (obj != null)
			{
				DefaultObjectStates.Add(obj, obj.activeSelf);
				obj.SetActive(false);
			}
		}
	}

	public virtual void Cleanup(NUFController flowController, NUFBaseStepDefinition definition)
	{
		// Each recorded control is set back to the enabled state it had when OnEnterScreen checked
		// it; destroyed objects are skipped.
		foreach (var pair in DefaultButtonStates)
		{
			GameObject obj = pair.Key;
			if (obj != null)
			{
				var button = obj.GetComponent<UnityEngine.UI.Button>();
				if (button != null)
				{
					button.enabled = (pair.Value & ButtonState.Button) > 0;
				}
				var holdable = obj.GetComponent<Holdable>();
				if (holdable != null)
				{
					holdable.enabled = (pair.Value & ButtonState.Holdable) > 0;
				}
				var draggable = obj.GetComponent<Draggable>();
				if (draggable != null)
				{
					draggable.enabled = (pair.Value & ButtonState.Draggable) > 0;
				}
				var toggle = obj.GetComponent<UnityEngine.UI.Toggle>();
				if (toggle != null)
				{
					toggle.enabled = (pair.Value & ButtonState.Toggle) > 0;
				}
			}
		}

		foreach (var pair in DefaultObjectStates)
		{
			GameObject obj = pair.Key;
			if (obj != null)
			{
				obj.SetActive(pair.Value);
			}
		}

		// A destroyed Unity object tests false, so the finger is destroyed only if it still
		// exists.
		if (definition.PointyFinger)
		{
			UnityEngine.Object.Destroy(definition.PointyFinger);
		}

		var popup = flowController.Popup.GetComponent<NUFPopup>();
		// The popup is hidden only if it is visible; flowController.Popup must carry a NUFPopup.
		if (popup.Visible)
		{
			popup.Hide();
		}
	}

	public virtual void OnEnterScreen(NUFController flowController, NUFBaseStepDefinition definition)
	{
		// If we have a finder, make sure we rerun it to find the call to action
		if (CallToActionFinder != null)
		{
			// The finder runs again on each screen entry; a null result keeps the previous call to
			// action.
			GameObject found = CallToActionFinder.FindCallToAction(definition, this);
			if (found != null)
			{
				CallToAction = found;
			}
		}

		// Setup all the buttons to be disabled
		DefaultButtonStates.Clear();
		CheckState<UnityEngine.UI.Button>(definition.Screen, ButtonState.Button);
		CheckState<Holdable>(definition.Screen, ButtonState.Holdable);
		CheckState<Draggable>(definition.Screen, ButtonState.Draggable);
		CheckState<UnityEngine.UI.Toggle>(definition.Screen, ButtonState.Toggle);

		// A finger left from an earlier entry is destroyed before a new one is made.
		if (definition.PointyFinger)
		{
			UnityEngine.Object.Destroy(definition.PointyFinger);
		}

		// Activate our pointy finger
		if (CallToAction != null)
		{
			// No finger is made without a call to action; when there is a finder, it is given the
			// new finger.
			GameObject pointyFingerObj = GameObject.Instantiate(flowController.PointyFingerTemplate);
			var pointyFinger = pointyFingerObj.GetComponent<NUFPointyFinger>();
			pointyFinger.Options = PointyFingerOptions;
			pointyFinger.Setup(CallToAction.transform, flowController.PointyFingerContainer);
			definition.PointyFinger = pointyFingerObj;

			if (CallToActionFinder != null)
			{
				CallToActionFinder.PointyFinger = pointyFinger;
			}
		}

		// Setup the popup
		if (!string.IsNullOrEmpty(Text))
		{
			var popup = flowController.Popup.GetComponent<NUFPopup>();
			popup.Text = Text;
			popup.Options = PopupOptions;
			popup.Show();
		}
	}

	/// <summary>
	/// Records which objects under the screen have an enabled T, for Cleanup to restore, and
	/// disables every T but the call to action, the trigger and enabled buttons and what the
	/// finder exempts.
	/// </summary>
	private void CheckState<T>(Transform screen, ButtonState state) where T : Behaviour
	{
		// Inactive children are included; an object that holds two kinds of control collects both
		// bits, e.g. a Button and a Toggle give 9.
		foreach (T component in screen.GetComponentsInChildren<T>(true))
		{
			GameObject obj = component.gameObject;
			ButtonState current;
			DefaultButtonStates.TryGetValue(obj, out current);
			DefaultButtonStates[obj] = component.enabled ? (current | state) : current;

			bool keep = obj == CallToAction || Array.IndexOf(TriggerButtons, obj) >= 0 || Array.IndexOf(EnabledButtons, obj) >= 0
				|| (CallToActionFinder != null && (CallToActionFinder.ShouldEnable(component)
					|| (CallToActionFinder.TriggerButtons != null && CallToActionFinder.TriggerButtons.Contains(obj))));
			// A control that starts disabled stays disabled even when it is kept.
			component.enabled = component.enabled && keep;
		}
	}
}
