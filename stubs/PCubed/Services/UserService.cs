// Stand-in for MelriLor.PCubed.Services.UserService and TimeService (SDK not present): sign-in, alias, friends and server time from the local server stand-in.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace MelriLor.PCubed.Services
{
    /// <summary>
    /// The signed-in user, their alias and their Facebook friends who play.
    /// </summary>
    public class UserService : OnlineService
    {
        /// <summary>Called when the friend list changes.</summary>
        public delegate void FriendsUpdatedHandler(List<User> friends);

        /// <summary>Called when an alias change has been answered.</summary>
        public delegate void AliasChangedHandler(bool success, User user, RequestStatus status);

        /// <summary>Raised when the friend list changes.</summary>
        public event FriendsUpdatedHandler FriendsUpdated;

        /// <summary>The signed-in user (null before the first sign-in).</summary>
        public User CurrentUser { get; private set; }

        /// <summary>Whether a user is signed in.</summary>
        public bool IsCurrentUserAuthenticated
        {
            get { return CurrentUser != null && CurrentUser.IsAuthenticated; }
        }

        /// <summary>Facebook friends who also play.</summary>
        public List<User> CurrentUserFriends { get; private set; }

        /// <summary>Creates the service.</summary>
        public UserService()
        {
            CurrentUserFriends = new List<User>();
        }

        /// <summary>Asks the server to set the alias.</summary>
        public void ChangeCurrentUserAlias(string alias)
        {
            ChangeCurrentUserAlias(alias, null);
        }

        /// <summary>Asks the server to set the alias; the callback gets the user with the alias the server kept.</summary>
        public void ChangeCurrentUserAlias(string alias, AliasChangedHandler callback)
        {
            Send("/user/alias", new Dictionary<string, object> { { "alias", alias } }, r =>
            {
                if (r.IsSuccessful)
                {
                    UpdateCurrentUser(r.ResponseData);
                }
                if (callback != null)
                {
                    callback(r.IsSuccessful, CurrentUser, r.Status);
                }
            });
        }

        /// <summary>Signs in with the stored user's token, else with this device.</summary>
        internal void AutoLogin(User stored, Action<bool> done)
        {
            if (stored == null || string.IsNullOrEmpty(stored.PrimaryAuthService.Token))
            {
                LoginWithDevice(done);
                return;
            }
            Dictionary<string, object> arguments = new Dictionary<string, object>
            {
                { "auth_type", stored.PrimaryAuthService.Type },
                { "auth_id", stored.PrimaryAuthService.ID },
                { "token", stored.PrimaryAuthService.Token },
            };
            SendForUser("/user/login_token", arguments, ok =>
            {
                if (ok)
                {
                    done(true);
                }
                else
                {
                    LoginWithDevice(done);
                }
            });
        }

        /// <summary>Links the Facebook account to the signed-in user (or switches to the user already linked to it).</summary>
        internal void LinkFacebook(string facebookID, string facebookName, Action<bool> done)
        {
            SendForUser("/user/link_facebook", new Dictionary<string, object> { { "fb_id", facebookID }, { "fb_name", facebookName } }, done);
        }

        /// <summary>Looks up which of the Facebook friends play, and raises FriendsUpdated.</summary>
        internal void UpdateFriends(Dictionary<string, string> facebookFriends, Action<bool> done)
        {
            Send("/user/friends", new Dictionary<string, object> { { "fb_ids", facebookFriends.Keys.ToList() } }, r =>
            {
                List<object> rows;
                if (r.IsSuccessful && r.ResponseData.TryGetTypedValue("friends", out rows))
                {
                    CurrentUserFriends = rows.Cast<IDictionary<string, object>>().Select(row =>
                    {
                        User friend = User.FromTree(row, false);
                        friend.Name = facebookFriends[friend.PrimaryAuthService.ID];
                        return friend;
                    }).ToList();
                    if (FriendsUpdated != null)
                    {
                        FriendsUpdated(CurrentUserFriends);
                    }
                }
                done(r.IsSuccessful);
            });
        }

        private void LoginWithDevice(Action<bool> done)
        {
            SendForUser("/user/login_device", new Dictionary<string, object> { { "device_id", ClientFile.DeviceID } }, done);
        }

        /// <summary>Sends a request answered with the signed-in user, who becomes CurrentUser.</summary>
        private void SendForUser(string path, Dictionary<string, object> arguments, Action<bool> done)
        {
            Send(path, arguments, r =>
            {
                if (r.IsSuccessful)
                {
                    UpdateCurrentUser(r.ResponseData);
                }
                done(r.IsSuccessful);
            });
        }

        private void UpdateCurrentUser(IDictionary<string, object> tree)
        {
            CurrentUser = User.FromTree(tree, true);
        }
    }

    /// <summary>
    /// Server time, computed from the local clock and the offset measured at the last Synchronise.
    /// </summary>
    public class TimeService : OnlineService
    {
        /// <summary>How far the computed server time can be trusted.</summary>
        public enum Reliability
        {
            TimeUnreliable,
            TimeReliable
        }

        private TimeSpan m_offset;

        /// <summary>TimeReliable once a Synchronise has succeeded.</summary>
        public Reliability ServerTimeReliability { get; private set; }

        /// <summary>Server time, UTC.</summary>
        public DateTime ComputedCurrentServerTime
        {
            get { return DateTime.UtcNow + m_offset; }
        }

        /// <summary>Server time in epoch seconds.</summary>
        public long ComputedCurrentServerTimeRaw
        {
            get { return new DateTimeOffset(ComputedCurrentServerTime).ToUnixTimeSeconds(); }
        }

        /// <summary>Asks the server for its clock.</summary>
        public void Synchronise()
        {
            Send("/time", null, r =>
            {
                long serverMilliseconds;
                if (r.IsSuccessful && r.ResponseData.TryGetTypedValue("time_ms", out serverMilliseconds))
                {
                    m_offset = DateTimeOffset.FromUnixTimeMilliseconds(serverMilliseconds).UtcDateTime - DateTime.UtcNow;
                    ServerTimeReliability = Reliability.TimeReliable;
                }
            });
        }
    }

    /// <summary>
    /// The client's own small file under Application.persistentDataPath: its device id and the last synced private-state revision per user.
    /// </summary>
    internal static class ClientFile
    {
        private class Content
        {
            public string DeviceID { get; set; }
            public Dictionary<string, long> Revisions { get; set; }
        }

        private static string FilePath
        {
            get { return Path.Combine(UnityEngine.Application.persistentDataPath, "pcubed-client.json"); }
        }

        internal static string DeviceID
        {
            get
            {
                Content content = Load();
                if (string.IsNullOrEmpty(content.DeviceID))
                {
                    content.DeviceID = Guid.NewGuid().ToString("N");
                    Save(content);
                }
                return content.DeviceID;
            }
        }

        internal static long GetRevision(long userID)
        {
            long revision;
            return Load().Revisions.TryGetValue(userID.ToString(), out revision) ? revision : 0;
        }

        internal static void SetRevision(long userID, long revision)
        {
            Content content = Load();
            content.Revisions[userID.ToString()] = revision;
            Save(content);
        }

        private static Content Load()
        {
            Content content = File.Exists(FilePath) ? JsonSerializer.Deserialize<Content>(File.ReadAllText(FilePath)) : new Content();
            content.Revisions = content.Revisions ?? new Dictionary<string, long>();
            return content;
        }

        private static void Save(Content content)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, JsonSerializer.Serialize(content));
        }
    }
}
