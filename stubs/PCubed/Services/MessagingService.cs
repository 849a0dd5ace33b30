// Stand-in for MelriLor.PCubed.Services.MessagingService (SDK not present): the user's inbox kept by the local server stand-in.
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelriLor.PCubed.Services
{
    /// <summary>Kind of a server message.</summary>
    public enum MessageType
    {
        System = 0,
        User = 1
    }

    /// <summary>
    /// A message from the server: sent to this user, or to every user (an app message).
    /// </summary>
    public class Message
    {
        /// <summary>The message kind (an int of MessageType).</summary>
        public int Type { get; private set; }

        /// <summary>True when sent to this user; false for messages to every user.</summary>
        public bool IsUserMessage { get; private set; }

        /// <summary>Server id.</summary>
        public string GUID { get; private set; }

        /// <summary>Expiry in milliseconds since the epoch.</summary>
        public long ExpiryTime { get; private set; }

        /// <summary>The content.</summary>
        public IDictionary<string, object> Data { get; private set; }

        internal static Message FromTree(IDictionary<string, object> row)
        {
            return new Message
            {
                Type = Convert.ToInt32(row["type"]),
                IsUserMessage = (bool)row["user_message"],
                GUID = (string)row["guid"],
                ExpiryTime = (long)row["expiry_ms"],
                Data = (IDictionary<string, object>)row["data"],
            };
        }
    }

    /// <summary>Called when marking a message read has been answered.</summary>
    public delegate void MessageReadCallback(bool success, int messageID);

    /// <summary>
    /// Fetches, sends and marks messages.
    /// </summary>
    public class MessagingService : OnlineService
    {
        /// <summary>The messages of the last refresh.</summary>
        public List<Message> Messages { get; private set; }

        /// <summary>Creates the service.</summary>
        public MessagingService()
        {
            Messages = new List<Message>();
        }

        /// <summary>Fetches the unread, unexpired messages.</summary>
        public void RefreshMessages(Action<bool> callback)
        {
            Send("/messages/fetch", null, r =>
            {
                List<object> rows = null;
                bool ok = r.IsSuccessful && r.ResponseData.TryGetTypedValue("messages", out rows);
                if (ok)
                {
                    Messages = rows.Cast<IDictionary<string, object>>().Select(Message.FromTree).ToList();
                }
                if (callback != null)
                {
                    callback(ok);
                }
            });
        }

        /// <summary>Marks a message read on the server.</summary>
        public void MarkMessageRead(Message message, MessageReadCallback callback)
        {
            Send("/messages/read", new Dictionary<string, object> { { "guid", message.GUID } }, r =>
            {
                if (callback != null)
                {
                    int id;
                    int.TryParse(message.GUID, out id);
                    callback(r.IsSuccessful, id);
                }
            });
        }

        /// <summary>Sends a message to another user, expiring after expiryDays; the push texts are kept with it. The callback gets the recipient.</summary>
        public void SendUserMessageWithPush(long userID, Dictionary<string, object> data, int priority, int expiryDays, string title, string message, string deepLink, Action<bool, long> callback)
        {
            Dictionary<string, object> arguments = new Dictionary<string, object>
            {
                { "to", userID },
                { "data", data },
                { "expiry_days", expiryDays },
                { "push_title", title },
                { "push_message", message },
                { "deep_link", deepLink },
            };
            Send("/messages/send", arguments, r =>
            {
                if (callback != null)
                {
                    callback(r.IsSuccessful, userID);
                }
            });
        }
    }
}
