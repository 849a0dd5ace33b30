/*
 * Holds the inbox's list of GameMessage objects and keeps it current. Server messages arrive in
 * batches through ReplaceGameMessages, which keeps locally created messages and validates the
 * rest; local ones come through AddNewLocalMessage or CreateLocalUserMessage. Each change calls
 * RefreshMessages, which applies auto-activating messages, restores read flags stored in the
 * player profile, then expires and removes messages and raises OnMessagesReady. Update repeats the
 * expiry and removal pass every frame, raising the event only when something was removed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Inbox;
using MelriLor.PCubed.Services;
using Profile;


///////////////////////////////////////
/// Inbox Manager
///////////////////////////////////////

public class InboxManager : PersistentObjectComponent<InboxManager>
{
	/// <summary>
	/// Raised after a refresh, after any removal, and when a message finishes downloading its
	/// image.
	/// </summary>
	public delegate void MessagesReadyEvent();
	public event MessagesReadyEvent OnMessagesReady;

    /// <summary>
    /// Cleared the first time ShouldOpenInboxOnBoot returns true, so the inbox opens on boot at
    /// most once per manager instance.
    /// </summary>
    private bool m_isFirstLoad = true;

	/// <summary>
	/// Assigned to messages whose server data has no Version key; Validate rejects them.
	/// </summary>
	public const int InvalidMessageVersion = -1;
	/// <summary>
	/// Validate rejects messages with a Version above this value.
	/// </summary>
	public const int CurrentMessageVersion = 3;


	public List<GameMessage> GameMessages { get; private set; }

	public void MessagesReady()
	{
		if( OnMessagesReady != null )
		{
			OnMessagesReady(); 
		}
	}

	void Awake()
	{
		GameMessages = new List<GameMessage>();
	}
	
	/// <summary>
	/// Local messages survive the replacement. Only messages that pass Validate are added, and
	/// their GUIDs go to the profile so it can drop stored read records for messages no longer
	/// present.
	/// </summary>
	public void ReplaceGameMessages( List<GameMessage> newGameMessages )
	{
		ClearGameMessages();
		
		List<string> validMessageIDs = new List<string>();

		foreach (var message in newGameMessages)
		{
			if (message.Validate())
			{
				GameMessages.Add(message);
				validMessageIDs.Add(message.GUID);
			}
		}
		
		PlayerProfile.PCubed.RemoveOldReadAppMessages(validMessageIDs);

		RefreshMessages();
	}

	/// <summary>
	/// A message with the GUID of one already in the list is ignored, but RefreshMessages still
	/// runs.
	/// </summary>
	public void AddNewLocalMessage( GameMessage newGameMessage )
	{
		if (newGameMessage.Validate())
		{
			foreach ( var gm in GameMessages )
			{
				if( gm.GUID == newGameMessage.GUID )
				{
					return;
				}
			}

			newGameMessage.FlagMessageAsLocal();
	
			GameMessages.Add( newGameMessage );
		}

        RefreshMessages();


    }

    /// <summary>
    /// Activation runs before read restoration and removal, so auto-activating messages take effect
    /// before any can be removed; the final pass always raises OnMessagesReady.
    /// </summary>
    public void RefreshMessages()
	{
		ActivateAutomaticMessages();

		UpdateReadMessages();
		
		UpdateGameMessages(true);
	}

	public int NumUnreadMessages()
	{
		int unreadMessages = 0;
		foreach (GameMessage message in GameMessages)
		{
			// Hidden messages, such as leaderboard announcements, are never counted.
			if (!message.IsRead && !message.HideMessage)
			{
				unreadMessages++;
			}
		}
		return unreadMessages;
	}
	
	public void UpdateReadMessages()
	{
		// Go through all messages and see if we have stored a read message that hasn't been marked as read yet
		foreach (GameMessage message in GameMessages)
		{
			if (!message.IsRead)
			{
				// Only persistent and app messages have read records in the profile; forcing read
				// here avoids asking the messaging service again.
				if ((message.PersistentUntilExpiry || message.IsAppMessage) && PlayerProfile.PCubed.IsReadAppMessageStored(message.GUID))
				{
					// silently flag the message as read as it will notify the server each time, which we don't want.
					message.FlagMessageAsRead(true);
				}
			}
		}
	}

	/// <summary>
	/// Unlike UpdateReadMessages, this goes through the normal flag path and also stores each GUID,
	/// so the read state survives the next ReplaceGameMessages.
	/// </summary>
	public void ReadPersistentMessages()
	{
		foreach (GameMessage message in GameMessages)
		{
			if (message.PersistentUntilExpiry)
			{
				// we still want to flag it so the server knows though, rather than asilently deal with our app messages.
				message.FlagMessageAsRead();
				PlayerProfile.PCubed.StoreReadAppMessage(message.GUID);
			}
		}
	}

	public void RemoveLocalUserMessage( GameMessage message )
	{
		// Only the profile record is removed; the list entry goes when DoRemoveMessage returns
		// true during an update pass.
		PlayerProfile.PCubed.RemoveLocalUserMessage( message.GUID );
	}

    private void ActivateAutomaticMessages()
	{
		foreach (GameMessage message in GameMessages)
		{
			if (message.ActivatesImmediately)
			{
				// Revalidated on every refresh, so only messages that currently pass Validate are
				// applied.
				if( message.Validate() )
				{
					message.ApplyEffect();
				}
			}
		}
	}
	
	private void ClearGameMessages()
	{
		GameMessages.RemoveIf(m => !m.IsLocalUserMessage );
	}
	
	private void Update()
	{
		UpdateGameMessages();
	}
	
	/// <summary>
	/// Iterates backwards so RemoveAt does not shift unvisited entries. A message found expired is
	/// flagged by Expire and removed in the same pass.
	/// </summary>
	private void UpdateGameMessages(bool callMessagesReady = false)
	{
		if (GameMessages == null)
		{
			return;
		}
		
		// Expire old messages
		for (int i = GameMessages.Count - 1; i >= 0; i--)
		{
			if (GameMessages[i].HasExpired())
			{
				GameMessages[i].Expire();
			}

			if (GameMessages[i].DoRemoveMessage())
			{
				GameMessages.RemoveAt(i);
                
				callMessagesReady = true;
			}
		}

		if (callMessagesReady)
		{
			MessagesReady();
		}
	}

	private bool ContainsUserMessages()
	{
		// Any message other than a leaderboard announcement or battle report counts as a user
		// message.
		List<GameMessage> userMessages = GameMessages.FindAll(m=>{return m.Type!=Inbox.GameMessageType.LeaderboardAnnouncement
			&& m.Type!=Inbox.GameMessageType.BattleReport;});

		if (userMessages.Count > 0)
		{
			return true;
		}
		return false;
	}

	public bool ShouldOpenInboxOnBoot()
	{
        // Both tutorial flags must be set; for example, a player who saw the battle report lesson
        // but has not enabled push notifications gets false.
        bool didTeachBattleReport = PlayerProfile.NUF.NUFEvents[ProfileNUF.NUFEvent.TeachBattleReport];
        bool enablePushNotification = PlayerProfile.NUF.NUFEvents[ProfileNUF.NUFEvent.EnablePushNotifications];

        didTeachBattleReport = didTeachBattleReport && enablePushNotification;

        if ( HasUserMessages() && m_isFirstLoad && didTeachBattleReport)
		{
			m_isFirstLoad = false;
			return true;
		}
		return false;
	}

	private bool HasUserMessages()
	{
		if (GameMessages.Count > 0 && ContainsUserMessages())
		{
			return true;
		}
		return false; 
	}

	/// <summary>
	/// For creating a message locally for simulating a realworld TimerService message without creating a MCTMessaging "test user" account
	/// 
	/// *NOTE* - there is probably an inbox database cache implication here - we don't want to UI in the test messages when inbox database is reloaded
	/// </summary>
	public void CreateLocalUserMessage(GameMessageType type, string guid, System.Object testData = null)
	{
		// Only LeaderboardReward, FacebookReward, FacebookLogin and TopTierBragging create
		// messages; the other types do nothing. The test leaderboard reward is not recorded in the
		// profile, unlike the other three.
		switch (type)
		{
		case GameMessageType.LeaderboardAnnouncement:
		{
			break;
		}

		case GameMessageType.LeaderboardReward:
		{

			IDictionary<string, object> data = new Dictionary<string, object>();

			// Marked as a test message, so Validate passes it and its caller text and test data
			// are kept.
			GameMessage localUserMessage = new GameMessage(null, GameMessageType.LeaderboardReward, "Test reward", "Leaderboard Reward", data, true, testData);
			localUserMessage.GUID = guid;
			// We want to send the message and data passed in as the message
			AddNewLocalMessage ( localUserMessage );

			break;
		}

        case GameMessageType.FacebookReward:
        {
            IDictionary<string, object> data = new Dictionary<string, object>();
            data["rewards"] = FacebookAuthReward.GenerateRewards();
            GameMessage message = new GameMessage( null, GameMessageType.FacebookReward, "Heres your facebook reward", "Facebook", data, false );
            message.GUID = guid;

            PlayerProfile.PCubed.SetLocalUserMessage(guid, type);
            AddNewLocalMessage(message);
            break;
        }

        case GameMessageType.CustomerSupport:
        {
			
    	   break;
        }

        case GameMessageType.EnergyRequest:
        {
            break;
        }

        case GameMessageType.EnergyGift:
        {
            break;
        }

        case GameMessageType.FacebookLogin:
        {
            GameMessage message = new GameMessage( null, GameMessageType.FacebookLogin, "FacebookLogin", "Facebook" );
            message.GUID = guid;

            PlayerProfile.PCubed.SetLocalUserMessage(guid, type);
            AddNewLocalMessage(message);

            break;
        }
		case GameMessageType.TopTierBragging:
		{
			GameMessage message = new GameMessage(null, GameMessageType.TopTierBragging, null, null );
			message.GUID = guid;

			PlayerProfile.PCubed.SetLocalUserMessage(guid, type);
			AddNewLocalMessage(message);

			break;
		}
		default:
			break;
		}
	}
}
