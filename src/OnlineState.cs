using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Records which online requirements are complete and determines overall online state.
/// </summary>
[RequireComponent(typeof(MCTPCubedManager))]
public class OnlineState : PersistentObjectComponent<OnlineState>
{
	#region types

	public delegate void OnlineEvent();

	#endregion

	#region enums

	/// <summary>
	/// Bits are combined with |. The game is online only when both bits are set and the user is
	/// logged in.
	/// </summary>
	[Flags]
	private enum OnlineRequirements
	{
		None							= 0x0,
		PayloadLoaded  					= 0x1,
		LeaderboardAnnouncementReceived	= 0x2
	}

	#endregion

	/// <summary>
	/// These events are static, so handlers stay registered, and keep their targets alive, until
	/// they are removed.
	/// </summary>
	public static event OnlineEvent OnPCubedGameOnline;
	public static event OnlineEvent OnPCubedGameOffline;
	public static event OnlineEvent OnLeaderboardsReady;

	public bool IsUserBanned;

	[BitMask]
	private OnlineRequirements m_onlineRequirements;

	private Timeout m_waitForGameOnlineTimeout;

	public string CurrentLeaderboardName { get; private set; }

	#region events

	public static void PCubedGameOnline()
	{
		if (OnPCubedGameOnline != null)
		{
			OnPCubedGameOnline();
		}
	}

	public static void PCubedGameOffline()
	{
		if (OnPCubedGameOffline != null)
		{
			OnPCubedGameOffline();
		}
	}

	public static void LeaderboardsReady()
	{
		if (OnLeaderboardsReady != null)
		{
			OnLeaderboardsReady();
		}
	}

	#endregion

	/// <summary>
	/// Initialize the OnlineState object
	/// </summary>
	public void Start()
	{
		CurrentLeaderboardName = string.Empty;
		m_onlineRequirements = OnlineRequirements.None;
		m_waitForGameOnlineTimeout = null;

		MCTPCubedManager.OnPCubedLoggedIn += OnPCubedLoggedIn;
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	private void Update()
	{
		if (m_waitForGameOnlineTimeout != null && m_waitForGameOnlineTimeout.HasExpired())
		{
			// The timer is cleared first so the offline event fires only once per timeout.
			// CheckGameOnline also clears it, so this branch never runs once online.
			m_waitForGameOnlineTimeout = null;
            CheckGameOffline();
		}
	}

	#region MCT events

	private void OnPCubedLoggedIn()
	{
		// Set a timeout to fail the login should any of the PCubed services
		// (payload download or leaderboard announcement msg) not complete
		// within the timelimit.
		m_waitForGameOnlineTimeout = new Timeout(30.0f);
		CheckGameOnline();
	}

	#endregion

	/// <summary>
	/// Returns whether the player is logged or not
	/// </summary>
	/// <returns>True if the player if logged in. False otherwise</returns>
	public bool IsPCubedLoggedIn()
	{
		return PersistentObjectComponent<MCTPCubedManager>.Instance.LoggedIn;
	}

	/// <summary>
	/// Returns whether the game is connected to the network or not.
	/// </summary>
	/// <returns>True if the game has internet acces. False otherwise.</returns>
	public bool IsNetworkOnline
	{
		get { return MelriLor.Core.NetworkState.CurrentState == MelriLor.Core.NetworkState.Status.Online; }
	}

	/// <summary>
	/// Returns whether the cloud payload content has been downloaded or not.
	/// </summary>
	/// <returns>True if the cloud payload has been downloaded, false otherwise.</returns>
	public bool IsPayloadLoaded()
	{
		return (m_onlineRequirements & OnlineRequirements.PayloadLoaded) == OnlineRequirements.PayloadLoaded;
	}

	/// <summary>
	/// Returns whether the current leaderboard announcement has been received or not.
	/// </summary>
	/// <returns>True if a leaderboard announcement has been received, false otherwise.</returns>
	public bool IsLeaderboardAnnouncementReceived()
	{
		return (m_onlineRequirements & OnlineRequirements.LeaderboardAnnouncementReceived) == OnlineRequirements.LeaderboardAnnouncementReceived;
	}

	/// <summary>
	/// Part of the splash sequence if the user is not registered (has not
	/// sent any scores) for the current leaderboard/tournament it triggers a
	/// screen asking the user to register.
	/// </summary>
	/// <returns>True if they were not registered, False if they were</returns>
	public bool IsRegisteredInCurrentLeaderboard()
	{
		// True only when the announcement has arrived, the cache is valid and it holds a score for
		// this user.
		return IsLeaderboardAnnouncementReceived() &&
			   PersistentObjectComponent<LeaderboardsCache>.Instance.IsCacheValid() &&
			   PersistentObjectComponent<LeaderboardsCache>.Instance.LatestUserScore != null;
	}
	
	/// <summary>
	/// Whether time isn't up to date
	/// </summary>
	public bool TimeOutOfSync
	{
		get
		{
			MelriLor.PCubed.Services.TimeService timeService = MelriLor.PCubed.CoreObjectManager.ServiceManager.GetService<MelriLor.PCubed.Services.TimeService>();
			
			// Any reliability other than TimeReliable counts as out of sync.
			return timeService.ServerTimeReliability != MelriLor.PCubed.Services.TimeService.Reliability.TimeReliable;
		}
	}

	/// <summary>
	/// PPayload downloaded successfully
	/// </summary>
	public void PayloadLoaded()
	{
		m_onlineRequirements |= OnlineRequirements.PayloadLoaded;
		CheckGameOnline();
	}

    /// <summary>
    /// Alert user they are not online
    /// </summary>
    public bool AlertOnlineRequired() 
    {
        // Shown only after NUF has completed. It returns true when the popup was shown so the
        // caller can stop.
        if (!IsGameOnline() && Profile.PlayerProfile.NUF.NUFCompleted)
        {
            PopupHandler.ShowErrorMessage(ErrorType.NetworkStateOffline);
            return true;
        }
        else
        {          
            return false;
        }

    }

	/// <summary>
	/// Payload failed to download
	/// </summary>
	public void PayloadFailed()
	{
		ErrorTypes.LogError(ErrorType.PayloadDownloadFailed);
		// Clear flag if set (never should be anyway as individual PCubed services are only called once)
		m_onlineRequirements &= ~OnlineRequirements.PayloadLoaded;
		// The offline event fires at once. A running login timeout is left in place and can raise
		// the event again when it expires.
		CheckGameOffline();
	}

	/// <summary>
	/// Received current leaderboard announcement
	/// </summary>
	/// <param name="leaderboardName">Current leaderboard name</param>
	public void LeaderboardAnnouncementReceived(string leaderboardName)
	{
		// The name is stored before CheckGameOnline so online listeners can read it.
		// LeaderboardsReady fires even when login or the payload is still missing.
		CurrentLeaderboardName = leaderboardName;
		m_onlineRequirements |= OnlineRequirements.LeaderboardAnnouncementReceived;
		CheckGameOnline();

		LeaderboardsReady();
	}

	/// <summary>
	/// Leaderboard announcement expired
	/// </summary>
	public void LeaderboardAnnouncementExpired()
	{
		ErrorTypes.LogError(ErrorType.TournamentExpired);
		m_onlineRequirements &= ~OnlineRequirements.LeaderboardAnnouncementReceived;
		// Both caches are cleared so ranks from the expired tournament are not shown.
		PersistentObjectComponent<LeaderboardsCache>.Instance.ClearCache();
		PersistentObjectComponent<TopRankedPlayersCache>.Instance.ClearCache();
		CheckGameOffline();

		// Don't show the error message in certain scenes
		// e.g. If the user is in the middle of a battle it will affect stats and points at the end 
		// if no error message shown the user might never know.
		bool isStartSceneOpen = false;
		// Without a "UIRoot" object the Start scene counts as closed, so the popup is shown
		// outside battle.
		GameObject root = GameObject.FindGameObjectWithTag("UIRoot");
		if(root != null)
		{
			UIRoot uib = root.GetComponent<UIRoot>();
			GameObject StartScene = uib.Scenes.GetChildByName("Start");
			if(StartScene != null)
			{
				isStartSceneOpen = StartScene.activeSelf;
			}
		}

		if(!SceneLoaderMemory.IsInBattle() && !isStartSceneOpen)
		{
			PopupHandler.ShowErrorMessage(ErrorType.TournamentExpired);
		} 

		// Only the first active tagged screen matters. It sets the error trigger and ends the
		// method.
		List<string> tagsToCheck = new List<string>{"MultiplayerHUB", "Matchmaking", "Leaderboards", "RewardList"};

		// If a tournament has expired during a session allow the player to try to get a new tournament
		foreach(string t in tagsToCheck)
		{
			GameObject g = GameObject.FindGameObjectWithTag(t);

			if(g != null && g.activeSelf)
			{
				// Trigger sets refresh to true
				PersistentObjectComponent<MCTPCubedManager>.Instance.SetPCubedErrorTrigger(true);
				return;
			}
		}
	}

	/// <summary>
	/// Check and fire game online event
	/// </summary>
	public void CheckGameOnline()
	{
		if (IsGameOnline())
		{
			// The timer is cleared so it cannot later report offline. Each call made while online
			// raises the online event again.
			m_waitForGameOnlineTimeout = null;
			Debug.Log("Online!");
			PCubedGameOnline();
		}
	}

	/// <summary>
	/// Check and fire game offline event
	/// </summary>
	public void CheckGameOffline()
	{
		if (!IsGameOnline())
		{
			PCubedGameOffline();
		}
	}

	/// <summary>
	/// Returns whether the game is online or not. This implies a toggles event being fired, when a requirement fails and another one resolves.
	/// </summary>
	/// <returns>True if the game is online, False otherwise.</returns>
	public bool IsGameOnline()
	{
		return IsPCubedLoggedIn() && IsPayloadLoaded() && IsLeaderboardAnnouncementReceived();
	}

	/// <summary>
	/// Returns whether we are in a position to be able to read messages from the cloud or not
	/// </summary>
	public bool CanReadMessages()
	{
		// Unlike IsGameOnline, this does not need the leaderboard announcement, but it does need
		// the network.
		return IsPCubedLoggedIn() && IsPayloadLoaded() && IsNetworkOnline;
	}

	// Force online data to be updated by marking caches as invalid
	public void RefreshUserOnlineData()
	{
		PersistentObjectComponent<LeaderboardsCache>.Instance.ClearCache();
		PersistentObjectComponent<TopRankedPlayersCache>.Instance.ClearCache();
	}
	
	/// <summary>
	/// Execute the specified func when the leaderboards are ready:
	/// Use this when you don't want the action being called to need to know 
	/// if it has been completed or is still running.
	/// Avoids the need for this kind of patter:
	/// Subscribe, call action if the condition is currently true, Do nothing if 
	/// condition not true and delete the subscibed instance when complete
	/// </summary>
	/// <param name="func">Function to call.</param>
	public void FireWhenLeaderboardsReady(OnlineEvent func)
	{
		// This condition ignores the payload flag, unlike IsGameOnline.
		if(IsPCubedLoggedIn() && IsLeaderboardAnnouncementReceived()) 
		{
			func();
		}
		else 
		{
			// If you subscribe to an event, you then need to unsubscribe when you no longer want it,
			// This construct pattern doesn't require a target to call this so does this internally.
			OnlineEvent handler = null;
			handler = () => {
				func();
				OnLeaderboardsReady -= handler;
			};
			OnLeaderboardsReady += handler;
		}
	}
}
