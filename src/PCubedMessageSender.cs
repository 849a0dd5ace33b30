using System;
using System.Collections.Generic;
using UnityEngine;
using MelriLor.PCubed;
using Inbox;
using MelriLor.PCubed.Services;

/// <summary>
/// This class encapsulates the logic required to send PCubed messages from game clients to other game clients.
/// This is used internally by the Customer Support system to communicate with players - it's unlikely that the 
/// game will need features beyond this message-sending system.
/// </summary>
public class PCubedMessageSender : PersistentObjectComponent<PCubedMessageSender>
{
    /// <summary>
    /// Messages sent from here expire after 14 days.
    /// </summary>
    const int ExiryDays = 14;

    public void SendUserMessage(long userID, PCubedMessageType messageType, Dictionary<string, object> data, Action<bool, long> callback = null )
    {
        SendUserMessageWithPush(userID, messageType, data, null, null, null, callback);
    }

    public void SendUserMessageWithPush(long userID, PCubedMessageType messageType, Dictionary<string, object>data, string title = null, string message = null, string pushDeepLink = null, Action<bool, long> callback = null )
    {
        if(null == data)
        {
            data = new Dictionary<string, object>();
        }

        // Type and version are written into the caller's dictionary, overwriting any keys of those
        // names; the receiver rejects messages without them.
        data["MessageType"] = (int)messageType;
        data["Version"] = (int)PCubedMessageType.PCubedMessageTypeVersion;

        MessagingService messagingService = CoreObjectManager.ServiceManager.GetService<MessagingService>();
        // The callback is wrapped so a null caller callback is allowed.
        messagingService.SendUserMessageWithPush(userID, data, 1, ExiryDays, title, message, pushDeepLink, (success, pcubedId) => { OnMessageCallback(success, pcubedId, callback); } );
    }

    private void OnMessageCallback(bool success, long pcubedId, Action<bool, long> callback = null )
    {
        if(null != callback )
        {
            callback(success, pcubedId);
        }
    }
}
