using UnityEngine;

/// <summary>
/// Since we can't set our own parameters for UnityEngine.UI.Button's ScriptableCallback
/// We use this helper so we can call animation state transitions. This will allow us to
/// move these calls onto the Button component instead of the AnimationState's OnEnable/OnDisable's
/// calls instead. We must set this on every popup to allow it to respond to button scriptable calls.
/// </summary>
public class ButtonTrigger : MonoBehaviour
{
	public Animator UIFlowAnimator { get; set; }

	void Awake()
	{
		UpdateUIFlowAnimator();
	}

	void UpdateUIFlowAnimator()
	{
		// The root animator is looked up lazily on every call until found, so a button works even
		// if the root appeared after Awake.
		if(UIFlowAnimator == null)
		{
			GameObject UIRoot = GameObject.FindGameObjectWithTag("UIRoot");
			if(UIRoot != null)
			{
				UIFlowAnimator = UIRoot.GetComponent<Animator>();
			}
		}
	}
	
	public void SetTrigger(string trigger)
	{
		UpdateUIFlowAnimator();
		if(UIFlowAnimator != null)
		{
			UIFlowAnimator.SetTrigger(trigger);
		}
		else
		{
			Debug.LogWarning("ButtonTrigger.SetTrigger failed - UIFlowAnimator is null");
		}
	}
	
	public void SetBoolTrue(string name)
	{
		UpdateUIFlowAnimator();
		if(UIFlowAnimator != null)
		{
			UIFlowAnimator.SetBool(name, true);
		}
		else
		{
			Debug.LogWarning("ButtonTrigger.SetBoolTrue failed - UIFlowAnimator is null");
		}
	}
	
	public void SetBoolFalse(string name)
	{
		UpdateUIFlowAnimator();
		if(UIFlowAnimator != null)
		{
			UIFlowAnimator.SetBool(name, false);
		}
		else
		{
			Debug.LogWarning("ButtonTrigger.SetBoolFalse failed - UIFlowAnimator is null");
		}
	}

	public void ShowPopup(string name)
	{
		// Popup names must be keys known to UIPopupManager.
		UIPopupManager.ShowPopup(name);
	}

	public void ClosePopup(string name)
	{
		UIPopupManager.ClosePopup(name);
	}
}
