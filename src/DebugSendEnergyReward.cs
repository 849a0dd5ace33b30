/*
 * Sends an energy reward message with a push notification from the signed-in user to the user
 * whose numeric ID is typed into the text field. The sender name falls back to the profile alias
 * when the account name is empty. Without a signed-in user, or with ID text that doesn't parse,
 * nothing is sent and failure is reported through the same callback the sender uses, which only
 * logs the outcome.
 */
using MelriLor.PCubed;
using MelriLor.PCubed.Services;
using UnityEngine;
using System.Collections.Generic;
using Data;
using UnityEngine.UI;

public class DebugSendEnergyReward : MonoBehaviour
{
    public Text PCubedID;

    public void OnClick()
    {
        UserService userService = CoreObjectManager.ServiceManager.GetService<UserService>();
        var texts = Database.Instance.GetData<StringTableData>();
        if (userService.IsCurrentUserAuthenticated)
        {
            Dictionary<string, object> messageData = new Dictionary<string, object>();
            var userAlias = userService.CurrentUser.Name;      //By username              
                                                       
            if (userAlias == string.Empty)  //If empty fall back to PCubed Alias
            {
                userAlias = Profile.PlayerProfile.PCubed.Alias;
            }
            messageData["Name"] = userAlias; // Use this name in the message data for displaying purposes
            messageData["ID"] = userService.CurrentUser.PCubedID; // Use this UID in the message data for filtering
                        
            string pushTitle = texts.Translate("ID_ENERGY_REWARD_NOTIFICATION_TITLE");
            string pushMessage = texts.TranslateWithParameter("ID_ENERGY_REWARD_NOTIFICATION_MESSAGE", new object[] { userAlias });
            long userID;
            // Text such as "12a" fails to parse, so nothing is sent and control falls through to
            // the failure call below.
            if(long.TryParse(PCubedID.text, out userID))
            { 
                // Returning here leaves the result to the sender's callback.
                PersistentObjectComponent<PCubedMessageSender>.Instance.SendUserMessageWithPush(userID, Inbox.PCubedMessageType.PCubedEnergyReward, messageData, pushTitle, pushMessage, null, MessageSent);
                return;
            }
        }
        MessageSent(false, 0);
    }

    private void MessageSent(bool success, long unknown)
    {
        if (!success)
        {
            Debug.LogError("DebugSendEnergyReward: " + ErrorType.UserMessageSendFailure.ToString());
        }
        else Debug.Log("DebugSendEnergyReward: Message sent");
    }
}
