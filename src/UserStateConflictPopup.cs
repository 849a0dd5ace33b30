/*
 * Shows a popup that compares the server's timestamp, health, currency and tokens with the local
 * profile, so the player can keep one side. Start caches this object's Animator and the Animator
 * on the object tagged UIRoot, so Show must come after Start. Show fills the texts and plays the
 * enter trigger. Hide fires the root's conflict trigger plus several exit-screen triggers, then
 * clears the exit-screen ones a second later. Each choice button raises the input shield and a
 * loading popup before asking the manager to resolve the state.
 */
using Profile;
using System;
using UnityEngine;
using UnityEngine.UI;

public class UserStateConflictPopup : MonoBehaviour
{
    [Header("Server")]
    public Text ServerTime;
    public Text ServerHealth;
    public Text ServerCurrency;
    public Text ServerTokens;

    [Header("Local")]
    public Text LocalTime;
    public Text LocalHealth;
    public Text LocalCurrency;
    public Text LocalTokens;

    private Animator m_animator;
    private Animator m_rootAnimator;

    public void Start()
    {
        m_animator = GetComponent<Animator>();

        GameObject rootObject = GameObject.FindGameObjectWithTag("UIRoot");
        if (rootObject != null)
        {
            m_rootAnimator = rootObject.GetComponent<Animator>();
        }
    }

    public void Show(DateTime serverTimestamp, int serverHealth, int serverCurrency, int serverTokens)
    {
        Populate(serverTimestamp, serverHealth, serverCurrency, serverTokens);

        // The exit trigger is reset first, so one still pending from an earlier Hide cannot fire
        // right after the enter.
        m_animator.ResetTrigger("conflictpopup.exit");
        m_animator.SetTrigger("conflictpopup.enter");

		InputShield.DisableInputShield();
    }

    public void Hide ()
    {
        if (m_rootAnimator != null)
        {
            m_rootAnimator.SetTrigger ("profile_conflict");
            m_rootAnimator.SetTrigger("inbox.exit_screen");
            m_rootAnimator.SetTrigger( "iap.exit_screen" );
            m_rootAnimator.SetTrigger( "nuf_popup.exit_screen" );
            m_rootAnimator.SetTrigger( "nuf_facebook.exit_screen" );
            m_rootAnimator.SetTrigger( "energystore.exit_screen" );
        }

		m_animator.ResetTrigger("conflictpopup.enter");
		m_animator.SetTrigger("conflictpopup.exit");

		// Reset triggers after leaving/entering next time
		Invoke("DelayedReset", 1.0f);
    }

	/// <summary>
	/// Clears exit-screen triggers still unused a second after Hide, so they do not fire when those
	/// screens are next entered. The profile_conflict trigger is not reset here.
	/// </summary>
	private void DelayedReset ()
	{
		if (m_rootAnimator != null)
		{
			m_rootAnimator.ResetTrigger ("nuf_popup.exit_screen");
			m_rootAnimator.ResetTrigger( "inbox.exit_screen" );
			m_rootAnimator.ResetTrigger( "iap.exit_screen" );
			m_rootAnimator.ResetTrigger( "nuf_facebook.exit_screen" );
			m_rootAnimator.ResetTrigger( "energystore.exit_screen" );
		}
	}
	
	public void Populate(DateTime serverTimestamp, int serverHealth, int serverCurrency, int serverTokens)
	{
		if (ServerTime != null)
		{
			// The server time is converted to local time and both times use the short general
			// format, so the two rows line up for comparison.
			ServerTime.text = serverTimestamp.ToLocalTime().ToString("g");
		}

		if (ServerHealth != null)
		{
			ServerHealth.text = serverHealth.ToString("N0");
		}

		if (ServerCurrency != null)
		{
			ServerCurrency.text = serverCurrency.ToString("N0");
		}

		if (ServerTokens != null)
		{
			ServerTokens.text = serverTokens.ToString("N0");
		}

        if (LocalTime != null)
        {
            // The local row shows the current clock time rather than a saved timestamp.
            LocalTime.text = DateTime.Now.ToString("g");
        }

        if (LocalHealth != null)
        {
            LocalHealth.text = PlayerProfile.Level.Health.ToString("N0");
        }

        if (LocalCurrency != null)
        {
            LocalCurrency.text = PlayerProfile.Currency.Current.ToString("N0");
        }

        if (LocalTokens != null)
        {
            LocalTokens.text = PlayerProfile.Tokens.Current.ToString("N0");
        }
    }

    // _________________________________________________
    //Input Events
    public void OnUseLocalPressed()
    {
		// The shield blocks further input while resolution runs, and Show lowers it again when the
		// popup next appears.
		InputShield.EnableInputShield ();
		PopupHandler.ShowLoadingPopup ("ID_SYNC_PROFILE_HEADER");

        MCTPCubedManager.Instance.ResolvePrivateUserState(true);
    }

    public void OnUseServerPressed()
    {
		InputShield.EnableInputShield ();
		PopupHandler.ShowLoadingPopup ("ID_SYNC_PROFILE_HEADER");

		MCTPCubedManager.Instance.ResolvePrivateUserState(false);
    }
}
