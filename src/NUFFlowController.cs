/*
 * Base classes for tutorial controllers. NUFController holds the pointy finger template, its
 * container and the popup that the actions use. NUFFlowController turns a plain press into a step
 * advance in which the previous and current steps are both the profile's current step.
 */
using UnityEngine;

public abstract class NUFController : MonoBehaviour
{
	public GameObject PointyFingerTemplate;
	public Transform PointyFingerContainer;
	public GameObject Popup;

	public abstract void Advance(GameObject caller);
}

public abstract class NUFFlowController : NUFController
{
	public abstract void Advance(Profile.ProfileNUF.NUFStep previousStep, Profile.ProfileNUF.NUFStep currentStep, GameObject caller);

	public override void Advance(GameObject caller)
	{
		Profile.ProfileNUF.NUFStep current = Profile.PlayerProfile.NUF.CurrentStep;
		Advance(current, current, caller);
	}

	// Public Functions

	public void OnPopupAnimationStart()
	{
		// Objects without a NUFPopup are skipped; Popup itself must be assigned.
		NUFPopup popup = Popup.GetComponent<NUFPopup>();
		if (popup != null)
		{
			popup.Populate();
		}
	}
}
