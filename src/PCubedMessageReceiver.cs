/*
 * Fetches user messages from MessagingService and sorts them into the inbox, battle-report and
 * limited-time-event managers. Refreshes are requested on login, on service refresh, on resume
 * from pause, by the populators, and every five minutes from Update outside battle. Each request
 * passes through ShouldRefreshMessages, which needs a login and either a missing leaderboard
 * announcement or an expired m_timeout. MessagesReceived stamps m_timeout and sets its interval by
 * outcome. On success, ParsePCubedMessages validates each user message, maps its numeric type to a
 * GameMessageType, and replaces the contents of all three managers wholesale.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MelriLor.PCubed;
using MelriLor.PCubed.Services;
using Data;
using DataMessage = MelriLor.PCubed.Services.Message;
using Inbox;

/// <summary>
/// The PCubedMessageReceiver deals with registering for PCubed events, and parsing the Message
/// data and then placing GameMessages in the relevant managers and messages queues.
/// </summary>
public class PCubedMessageReceiver : PersistentObjectComponent<PCubedMessageReceiver>
{
    /// <summary>
    /// Time to refresh when we refresh for messages successfully, 5 * 60 = 5 mins.
    /// </summary>
    const float RefreshTimeSuccess = 5f * 60f;

    /// <summary>
    /// Time to refresh when we fail to refresh messages.
    /// </summary>
    const float RefreshTimeFailure = 10f;

    /// <summary>
    /// Failure refresh.
    /// </summary>
    Timeout m_timeout;

    /// <summary>
    /// Success refresh.
    /// </summary>
    Timeout m_refreshTimer;

    /// <summary>
    /// m_timeout starts with the 10-second failure interval and is switched to 300 seconds only
    /// after a successful reply. m_refreshTimer always uses 300 seconds and drives the periodic
    /// refresh in Update.
    /// </summary>
    void Awake()
    {
        m_timeout = new Timeout(RefreshTimeFailure);            
        m_refreshTimer = new Timeout(RefreshTimeSuccess);
        MCTPCubedManager.OnPCubedLoggedIn += RefreshMessages;
        MCTPCubedManager.OnPCubedRefreshServices += RefreshMessages;
    }

    /// <summary>
    /// Resuming (paused false) asks for a refresh. RefreshMessages still applies the
    /// ShouldRefreshMessages gate.
    /// </summary>
    void OnApplicationPause(bool paused)
    {
        if (!paused)
        {
            RefreshMessages();      
        }
    }

    void Update()
    {
        // While in battle, an expired timer simply waits; the refresh fires on the first frame
        // outside battle. The timer is restamped after each attempt, even when
        // ShouldRefreshMessages turns the request away.
        if (m_refreshTimer.HasExpired() && !SceneLoaderMemory.IsInBattle())
        {
            RefreshMessages();
            m_refreshTimer.SaveTime();
        }
    }

    /// <summary>
    /// Replaces m_timeout with a fresh 10-second Timeout, discarding whatever interval the last
    /// reply set.
    /// </summary>
    public void ResetTimer()
    {
        m_timeout = new Timeout(RefreshTimeFailure);            
    }

    /// <summary>
    /// Check to see if the MessageReceiver is due to refresh.
    /// The time between refreshes when we can't reach the server is shorter.
    /// </summary>
    /// <returns>True if the Receiver needs to refresh for new messages.</returns>
    public bool ShouldRefreshMessages()
    {
        // Example: logged in with the leaderboard announcement already received, a refresh happens
        // only once m_timeout has expired, that is 300 seconds after a successful reply or 10
        // seconds after a failed one. When not logged in, the result is false regardless of the
        // timers.
        return PersistentObjectComponent<MCTPCubedManager>.Instance.LoggedIn
            && (!PersistentObjectComponent<OnlineState>.Instance.IsLeaderboardAnnouncementReceived() || m_timeout.HasExpired());
    }

    public void RefreshMessages()
    {
        if(!ShouldRefreshMessages())
        {
            return;
        }

        // MessagesReceived is handed over as the completion callback, so parsing happens only when
        // the service reports back.
        MessagingService messagingService = CoreObjectManager.ServiceManager.GetService<MessagingService>();
        messagingService.RefreshMessages(MessagesReceived);
    }

    /// <summary>
    /// Callback from PCubed on refresh of Messages.
    /// </summary>
    /// <param name="success">If the get-messages request was a success.</param>
    public void MessagesReceived(bool success)
    {
        // The time is stamped before the interval is chosen. Success and failure therefore both
        // measure their wait from this reply.
        m_timeout.SaveTime();

        if (success)
        {
            m_timeout.SetTimeout(RefreshTimeSuccess);
            ParsePCubedMessages();
        }
        else
        {
            m_timeout.SetTimeout(RefreshTimeFailure);
            Debug.LogError("MessagesReceived returned a failure.");
        }
    }

    /// <summary>
    /// Checks run in a fixed order: a MessageType key, a Version key, a version other than -1, and
    /// a version no higher than PCubedMessageTypeVersion. The first check that fails logs an error,
    /// and the message is skipped.
    /// </summary>
    private bool ValidatePCubedMessage(Message message)
    {
        if(!message.Data.ContainsKey("MessageType"))
        {
            Debug.LogError("This message has no MessageType data! Do not know how to process it...");
            return false;
        }

        if (!message.Data.ContainsKey("Version"))
        {
            Debug.LogError("This message has no Version data! Ignoring...");
            return false;
        }
                
        int messageVersion = Convert.ToInt32(message.Data["Version"]);

        if(messageVersion == -1)
        {
            Debug.LogError("Message has invalid message version! Ignoring...");
            return false;
        }

        // Messages at or below the client's version are accepted. With a client version of 3, a
        // version 2 message passes and a version 4 message is rejected.
        if(messageVersion > (int)Inbox.PCubedMessageType.PCubedMessageTypeVersion)
        {
            Debug.LogError("Message has a higher version than our Inbox! Ignoring...");
            return false;
        }

        return true;
    }

    /// <summary>
    /// Three fresh lists are built on every successful reply. A message that is missing from the
    /// latest fetch therefore disappears from its manager.
    /// </summary>
    private void ParsePCubedMessages()
    {
        MessagingService messagingService = CoreObjectManager.ServiceManager.GetService<MessagingService>();

        List<GameMessage> allgameMessages = new List<GameMessage>(); 
        List<GameMessage> allbattleMessages = new List<GameMessage>();
        List<GameMessage> ltaMessages = new List<GameMessage>();
        
        // loop through all our messages to update/refresh them
        List<DataMessage> messages = messagingService.Messages;
        foreach(DataMessage message in messages)
        {
            // Only messages of the User type are considered; every other type is ignored without
            // logging.
            if (message.Type == (int)MessageType.User) 
            {   
                if (!ValidatePCubedMessage(message))
                    continue;

                // NumMessageTypes marks "not mapped yet". It stays set only when the default
                // branch runs, and such messages are dropped at the check below.
                GameMessageType gameMessageType = GameMessageType.NumMessageTypes;
            
                int msgType = Convert.ToInt32(message.Data["MessageType"]);
                switch ((PCubedMessageType)msgType)
                {
                    case PCubedMessageType.PCubedAppAnnouncement:
                        gameMessageType = GameMessageType.AppAnnouncement;
                        break;
                    case PCubedMessageType.PCubedLeaderboardAnnouncement:
                        gameMessageType = GameMessageType.LeaderboardAnnouncement;

                        // A leaderboard announcement with a non-empty "event" value yields two
                        // messages. One is a leaderboard announcement with empty text and title,
                        // added straight to the inbox list. The main message is turned into an
                        // EventAnnouncement and is routed like any other below.
                        if( message.Data.ContainsKey("event") )
                        {
                            bool createEvent = !string.IsNullOrEmpty(message.Data["event"] as string);
                            if (createEvent)
                            {
                                gameMessageType = GameMessageType.EventAnnouncement;

                                GameMessage leaderboardAnnouncement = new GameMessage( message, GameMessageType.LeaderboardAnnouncement, string.Empty, string.Empty );
                                allgameMessages.Add(leaderboardAnnouncement);
                            }
                        }
                        break;  
                    case PCubedMessageType.PCubedLeaderboardReward:
                        gameMessageType = GameMessageType.LeaderboardReward;
                        break;
                    case PCubedMessageType.PCubedSaleAnnouncement:
                        gameMessageType = GameMessageType.IAPSale;
                        break;
                    case PCubedMessageType.PCubedCardSaleAnnouncement:
                        gameMessageType = GameMessageType.CardSale;
                        break;
                    case PCubedMessageType.PCubedCardOfferAnnouncement:
                        gameMessageType = GameMessageType.LTCardOffer;
                        break;                      
                    case PCubedMessageType.PCubedEventAnnouncement:
                        gameMessageType = GameMessageType.EventAnnouncement;
                        break;                  
                    case PCubedMessageType.PCubedEventPreview:
						gameMessageType = GameMessageType.EventPreview;
                        break;
                    case PCubedMessageType.PCubedCustomerSupport:
                        gameMessageType = GameMessageType.CustomerSupport;
                        break;
                    case PCubedMessageType.PCubedBattleReport:
                        gameMessageType = GameMessageType.BattleReport;
                        break;                  
                    case PCubedMessageType.PCubedEnergyReward:
                        gameMessageType = GameMessageType.EnergyReward;
                        break;                                      
                    case PCubedMessageType.PCubedForcedCloudSave:
                        gameMessageType = GameMessageType.ForcedCloudSave;
                        break;
                    default:
                        Debug.LogError("No conversion available for this PCubedMessageType into a GameMessageType");
                        break;
                }
            
                if (gameMessageType != GameMessageType.NumMessageTypes)
                {
                    // If the data contains text, add that to the content (not needed by all message types)
                    string contents = string.Empty;

                    // A message without "text" or "title" keeps an empty string for that part.
                    if( message.Data.ContainsKey("text") )
                    {
                        contents = (string)message.Data["text"];
                    }

                    string title = string.Empty;

                    if( message.Data.ContainsKey("title"))
                    {
                        title = (string)message.Data["title"];
                    }
                
                    // Routing: battle reports go to BattleReportManager, types for which
                    // IsLTEMessage is true go to LTEManager, and all others go to the inbox.
                    GameMessage newMessage = new GameMessage(message, gameMessageType, contents, title, null);
                    switch (newMessage.Type)
                    {
                        case GameMessageType.BattleReport:
                            // There is special code for these, since they need to go to a different place in the game
                            allbattleMessages.Add(newMessage);
                            break;

                        default:
                            //if this is a LTA related message, we need to put it in the LTAManager
                            if( newMessage.Type.IsLTEMessage() )
                            {
                                ltaMessages.Add(newMessage);
                            }
                            else
                            {
                                allgameMessages.Add(newMessage);
                            }
                            break;
                    }
                }
            }
        }

        // Each manager gets its whole list replaced, including empty lists, so types with no
        // messages in this fetch are cleared.
        PersistentObjectComponent<InboxManager>.Instance.ReplaceGameMessages(allgameMessages);
        PersistentObjectComponent<BattleReportManager>.Instance.ReplaceGameMessages(allbattleMessages);
        PersistentObjectComponent<LTEManager>.Instance.ReplaceGameMessages(ltaMessages);
    }
}
