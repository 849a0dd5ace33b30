/*
 * Runs a Facebook upsell popup and remembers who opened it, so closing it either plays the exit
 * animation or advances the new-user flow. BringInUpsell finds the popup child named "FacebookNUF"
 * under the tagged UI root, then calls OnUpsellEnter, which plays the enter trigger and stores the
 * invoker.
 */
using UnityEngine;

public class FacebookUpSellHandler : MonoBehaviour
{
	public enum Invoker
	{
		None,
		NUF,
		User
	}

	/// <summary>
	/// Stays None until OnUpsellEnter sets it.
	/// </summary>
	private Invoker m_currentInvoker = Invoker.None;

	private NUFButtonTrigger m_nufButtonTrigger;
	private ButtonTrigger m_buttonTrigger;

	private void Awake()
	{
		m_nufButtonTrigger = GetComponent<NUFButtonTrigger>();
		m_buttonTrigger = GetComponent<ButtonTrigger>();

	}


	public static void BringInUpsell(Invoker invoker, ButtonTrigger trigger)
	{
		GameObject gmObj = GameObject.FindGameObjectWithTag("UIRoot");
		if (gmObj != null)
		{
			UIRoot uiRoot = gmObj.GetComponent<UIRoot>();
			GameObject fbNufObj = uiRoot.Popups.GetChildByName("FacebookNUF");
			if (fbNufObj != null)
			{
				FacebookUpSellHandler fbNUFHeader = fbNufObj.GetComponent<FacebookUpSellHandler>();
				fbNUFHeader.OnUpsellEnter(invoker, trigger);
			}
		}
	}


	public void OnUpsellEnter(Invoker invoker, ButtonTrigger trigger)
	{
		if (trigger != null)
		{
			trigger.SetTrigger("nuf_facebook.enter");
		}

		m_currentInvoker = invoker;
	}

	public void OnButtonClose(GameObject caller)
	{
		bool bIsFBNUFDone = Profile.PlayerProfile.NUF.NUFEvents[Profile.ProfileNUF.NUFEvent.UpsellFacebook];

		// The popup exits when the upsell step is already recorded as done or when the user opened
		// it; otherwise the new-user flow advances.
		if (bIsFBNUFDone || m_currentInvoker == Invoker.User)
		{
			if (m_buttonTrigger != null)
			{
				m_buttonTrigger.SetTrigger("nuf_facebook.exit_screen");
			}
		}
		else
		{
			if (m_nufButtonTrigger != null)
			{
				m_nufButtonTrigger.Advance(caller);
			}
		}
	}

}
