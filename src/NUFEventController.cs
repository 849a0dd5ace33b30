/*
 * Drives the one-off tutorial lessons that follow the main tutorial. Game hooks, such as entering
 * the city hub or the multiplayer hub, check the profile's completed-event flags and call
 * Activate, which sets up each inactive definition for that event. Advance forwards presses to
 * every active definition whose event is not yet completed, and Deactivate marks an event
 * completed in the profile, saves it and reports it. Two private flags suppress the Facebook
 * upsell and the battle report lesson for the rest of this instance's life once another lesson has
 * been shown. The lessons unlock in a chain: multiplayer hub, matchmaking, battle report, push
 * notifications, then the upsell.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class NUFEventController : NUFController
{
	[Header("Object References")]
	public GameObject CityHub;
	/// <summary>
	/// Used only for the Facebook upsell event; NUFPopup is used for every other event.
	/// </summary>
	public GameObject FacebookPopup;
	public GameObject NUFPopup;
	public MatchMakingPopulator MatchMakingPopulator;
	public NUFCallToActionSetupMatchmaking NUFCallToActionSetupMatchmaking;
	public NUFEventStepDefinition[] Definitions;

	// State
	public bool CardStoreVisible { get; set; }
	public bool InboxVisible { get; set; }

	/// <summary>
	/// Cleared when the battle report or push notification lesson starts and never set again, which
	/// hides the upsell for the rest of this instance's life.
	/// </summary>
	private bool m_showFacebookUpsell = true;
	/// <summary>
	/// Cleared by the multiplayer hub and matchmaking lessons, which stops this instance from
	/// queuing the battle report lesson afterwards.
	/// </summary>
	private bool m_showBattleReports = true;
	/// <summary>
	/// True only when the tutorial, the battle report lesson and the push notification lesson are
	/// done, the upsell is not, and no lesson in this instance has suppressed it.
	/// </summary>
	public bool ShowFacebookUpsell
	{
		get
		{
			var profile = Profile.PlayerProfile.NUF;
			if (profile.NUFCompleted && 
			    profile.NUFEvents[Profile.ProfileNUF.NUFEvent.TeachBattleReport] &&
			    profile.NUFEvents[Profile.ProfileNUF.NUFEvent.EnablePushNotifications] &&
			    !profile.NUFEvents[Profile.ProfileNUF.NUFEvent.UpsellFacebook] &&
			    m_showFacebookUpsell)
			{
				return true;
			}
			return false;
		}
	}

	// #Callbacks

	private void Awake()
	{
		// Register for callbacks
		if (MatchMakingPopulator != null)
			MatchMakingPopulator.OnPopulated += OnMatchmakingPopulated;
	}

	// #Public API

	public void SetGloballyDisabledButtons(bool enabled)
	{
		// The parameter sets both the flow controller's check flag and every listed button's
		// interactable state; nothing happens when no object is tagged UIRoot.
		GameObject root = GameObject.FindGameObjectWithTag("UIRoot");
		if (root != null)
		{
			NUFUIFlowController flowController = root.GetComponent<NUFUIFlowController>();
			flowController.ShouldCheckGloballyDisabledButtons = enabled;
			if (flowController.GloballyDisabledButtons != null)
			{
				foreach (var button in flowController.GloballyDisabledButtons)
				{
					button.interactable = enabled;
				}
			}
		}
	}

	public void Activate(Profile.ProfileNUF.NUFEvent nufEvent)
	{
		// Special case for FB upsell
		if (nufEvent == Profile.ProfileNUF.NUFEvent.UpsellFacebook)
		{
			// Popup is switched before any setup, since the actions read flowController.Popup to
			// show their text.
			Popup = FacebookPopup;
		}
		else
		{
			Popup = NUFPopup;
		}

		foreach (var definition in Definitions)
		{
			// An event already completed in the profile, or a definition already active, is
			// skipped, so repeated calls do not run Setup again.
			if (!Profile.PlayerProfile.NUF.NUFEvents[nufEvent] && definition.Event == nufEvent && !definition.Active)
			{
				definition.Active = true;
				definition.Setup(this);
			}
		}
	}

	public void ForceDeactivate(Profile.ProfileNUF.NUFEvent nufEvent)
	{
		foreach (var definition in Definitions)
		{
			// Unlike Deactivate, this cleans up the definition but leaves the event uncompleted,
			// so Activate can start it again later.
			if (!Profile.PlayerProfile.NUF.NUFEvents[nufEvent] && definition.Event == nufEvent && definition.Active)
			{
				definition.ForceDeactivate(this);
				definition.Active = false;
			}
		}
	}

	public override void Advance(GameObject caller)
	{
		foreach (var definition in Definitions)
		{
			Profile.ProfileNUF.NUFEvent nufEvent = definition.Event;
			// Every active definition of an uncompleted event receives the press.
			if (!Profile.PlayerProfile.NUF.NUFEvents[nufEvent] && definition.Active)
			{
				definition.Advance(this, caller);
			}
		}
	}

	public void Deactivate(Profile.ProfileNUF.NUFEvent nufEvent)
	{
		bool anyChange = false;
		foreach (var definition in Definitions)
		{
			// The first match sets the completion flag, so any later definition of the same event
			// fails this check and keeps its Active flag.
			if (!Profile.PlayerProfile.NUF.NUFEvents[nufEvent] && definition.Event == nufEvent && definition.Active)
			{
				Profile.PlayerProfile.NUF.NUFEvents[nufEvent] = true;
				definition.Active = false;
				anyChange = true;
			}
		}

		// The profile is saved and analytics reported only when an active definition was found.
		if (anyChange)
		{
			Profile.PlayerProfile.Save();
			AnalyticsManager.OnNUFEventCompleted(nufEvent);
		}
	}

	public void OnCityHubEntered()
	{
		// No lesson starts while the card store or inbox is open, or while the hub is missing or
		// hidden.
		if (CardStoreVisible || InboxVisible || CityHub == null || !CityHub.activeInHierarchy)
		{
			return;
		}

		var profile = Profile.PlayerProfile.NUF;
		// The battle report lesson needs the tutorial and the matchmaking lesson done, and no hub
		// or matchmaking lesson shown earlier by this instance.
		if (profile.NUFCompleted && 
		    profile.NUFEvents[Profile.ProfileNUF.NUFEvent.TeachTournamentsMatchmaking] &&
		    !profile.NUFEvents[Profile.ProfileNUF.NUFEvent.TeachBattleReport] &&
			m_showBattleReports)
		{
			// Add Battle Report to queue
			NUFBattleReportSettings settings = Resources.Load<NUFBattleReportSettings>("Data/NUF/NUFBattleReportSettings");
			// The report entry is built from a settings asset and queued before Activate sets up
			// the lesson's definitions.
			UIBattleReportEntry.Data data = new UIBattleReportEntry.Data();
			data.FromNUFBattleReportSettings(settings);
			PersistentObjectComponent<BattleReportManager>.Instance.AddBattleReportEntry(data);
			Activate(Profile.ProfileNUF.NUFEvent.TeachBattleReport);
			
			// Don't display Facebook upsell for now
			m_showFacebookUpsell = false;
		}
		else if (profile.NUFCompleted && 
		         profile.NUFEvents[Profile.ProfileNUF.NUFEvent.TeachTournamentsMatchmaking] &&
		         profile.NUFEvents[Profile.ProfileNUF.NUFEvent.TeachBattleReport] &&
		         !profile.NUFEvents[Profile.ProfileNUF.NUFEvent.EnablePushNotifications])
		{
			Debug.Log("Attempting to register device for push notifications");

			// Registration is requested on every hub entry until the push notification event is
			// marked completed, since only that flag ends this branch.
			MelriLor.Notifications.PushNotifications.Instance.RegisterDevice();
			Activate(Profile.ProfileNUF.NUFEvent.EnablePushNotifications);
			
			// Don't display Facebook upsell for now
			m_showFacebookUpsell = false;
		}
	}

	public void OnChooseCards(List<GameObject> hand)
	{
		var profile = Profile.PlayerProfile.NUF;
		// Relies on the step enum's order: any step after FirstBattleResults counts.
		if ((int)profile.CurrentStep > (int)Profile.ProfileNUF.NUFStep.FirstBattleResults
		    && !profile.NUFEvents[Profile.ProfileNUF.NUFEvent.TeachHandSkill])
		{
			// Activates the hand-skill lesson for the first card whose skill type is not None,
			// then stops; objects with no CardPopulator or no card are skipped.
			foreach (var cardObj in hand)
			{
				var cardPopulator = cardObj.GetComponent<CardPopulator>();
				if (cardPopulator != null && cardPopulator.Card != null && cardPopulator.Card.HandSkill.Type != Data.HandSkillType.None)
				{
					Activate(Profile.ProfileNUF.NUFEvent.TeachHandSkill);
					return;
				}
			}
		}
	}

	public void OnEnergyPopupLaunched()
	{
		var profile = Profile.PlayerProfile.NUF;
		if (profile.NUFCompleted && !profile.NUFEvents[Profile.ProfileNUF.NUFEvent.TeachEnergy])
		{
			Activate(Profile.ProfileNUF.NUFEvent.TeachEnergy);
		}
	}

	public void OnStrengthGained()
	{
		var profile = Profile.PlayerProfile.NUF;
		if (profile.NUFCompleted && !profile.NUFEvents[Profile.ProfileNUF.NUFEvent.TeachStrength])
		{
			Activate(Profile.ProfileNUF.NUFEvent.TeachStrength);
		}
	}

	public void OnMultiplayerHubEntered()
	{
		var profile = Profile.PlayerProfile.NUF;
		// Needs an online game; starting this lesson also blocks the battle report lesson for this
		// instance.
		if (profile.NUFCompleted && 
		    !profile.NUFEvents[Profile.ProfileNUF.NUFEvent.TeachTournamentsMultiplayerHub] &&
			PersistentObjectComponent<OnlineState>.Instance.IsGameOnline())
		{
			Activate(Profile.ProfileNUF.NUFEvent.TeachTournamentsMultiplayerHub);
			m_showBattleReports = false;
		}
	}

	public void OnMatchmakingPopulated(List<UIMatchMakingEntry> entries)
	{
		var profile = Profile.PlayerProfile.NUF;
		// The matchmaking lesson needs the hub lesson done, an online game and at least one entry,
		// because the finger is assigned to an entry.
		if (profile.NUFCompleted && profile.NUFEvents[Profile.ProfileNUF.NUFEvent.TeachTournamentsMultiplayerHub] &&
			!profile.NUFEvents[Profile.ProfileNUF.NUFEvent.TeachTournamentsMatchmaking] &&
			PersistentObjectComponent<OnlineState>.Instance.IsGameOnline() && 
			entries.Count > 0)
		{
			// Assign pointy finger to a matchmaking entry
			NUFCallToActionSetupMatchmaking.OnMatchMakingPopulated(entries);

			// Popup
			Activate(Profile.ProfileNUF.NUFEvent.TeachTournamentsMatchmaking);
			m_showBattleReports = false;
		}
	}

	public void OnPCubedError()
	{
		// If there's an error event, hide these steps
		ForceDeactivate(Profile.ProfileNUF.NUFEvent.TeachTournamentsMultiplayerHub);
		ForceDeactivate(Profile.ProfileNUF.NUFEvent.TeachTournamentsMatchmaking);
	}
}
