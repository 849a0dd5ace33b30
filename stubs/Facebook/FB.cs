// Stand-in for the Facebook Unity SDK's FB class (SDK not present): a local user signs in; the graph paths the game asks are answered from the stand-in's own state, kept in Application.persistentDataPath/facebook/user.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Facebook;

/// <summary>
/// The local Facebook user and friends, saved as JSON (stand-in only; a test may edit FB.LocalUser).
/// </summary>
public class FacebookLocalUser
{
    /// <summary>The user's Facebook id.</summary>
    public string Id { get; set; }

    /// <summary>The user's name.</summary>
    public string Name { get; set; }

    /// <summary>Picture URL; empty leaves "picture" out of answers.</summary>
    public string PictureUrl { get; set; }

    /// <summary>Whether a session is open.</summary>
    public bool LoggedIn { get; set; }

    /// <summary>The session's access token.</summary>
    public string AccessToken { get; set; }

    /// <summary>Permissions granted to the app.</summary>
    public List<string> Granted { get; set; }

    /// <summary>Permissions declined.</summary>
    public List<string> Declined { get; set; }

    /// <summary>Permissions the user declines whenever asked.</summary>
    public List<string> Refuses { get; set; }

    /// <summary>Whether the user closes the login dialog without signing in.</summary>
    public bool CancelsLogin { get; set; }

    /// <summary>The user's friends who use the app.</summary>
    public List<FacebookLocalUser> Friends { get; set; }
}

/// <summary>
/// A request, feed post or photo the game sent (stand-in only).
/// </summary>
public class FacebookSentItem
{
    /// <summary>"apprequest", "feed" or "photo".</summary>
    public string Kind;

    /// <summary>Id given in the answer.</summary>
    public string Id;

    /// <summary>Message or link name.</summary>
    public string Message;

    /// <summary>Recipients (requests, feed target).</summary>
    public string[] To;

    /// <summary>Request data or feed link.</summary>
    public string Data;
}

/// <summary>
/// The SDK's entry points, answered locally.
/// </summary>
public static class FB
{
    private static FacebookLocalUser s_user;
    private static long s_nextId = 100000000000000;
    private static readonly List<FacebookSentItem> s_sent = new List<FacebookSentItem>();

    /// <summary>Whether Init has run.</summary>
    public static bool IsInitialized { get; private set; }

    /// <summary>Whether the local user has an open session.</summary>
    public static bool IsLoggedIn
    {
        get { return IsInitialized && LocalUser.LoggedIn; }
    }

    /// <summary>The session's access token, empty when signed out.</summary>
    public static string AccessToken
    {
        get { return IsLoggedIn ? LocalUser.AccessToken : string.Empty; }
    }

    /// <summary>The local user, read from its file on first use (stand-in only).</summary>
    public static FacebookLocalUser LocalUser
    {
        get
        {
            if (s_user == null)
            {
                s_user = LoadLocalUser();
            }
            return s_user;
        }
    }

    /// <summary>Requests, feed posts and photos sent so far (stand-in only).</summary>
    public static List<FacebookSentItem> Sent
    {
        get { return s_sent; }
    }

    private static string LocalUserPath
    {
        get { return Path.Combine(UnityEngine.Application.persistentDataPath, "facebook", "user.json"); }
    }

    private static void SaveLocalUser()
    {
        Directory.CreateDirectory(Path.GetDirectoryName(LocalUserPath));
        File.WriteAllText(LocalUserPath, JsonSerializer.Serialize(LocalUser, new JsonSerializerOptions { WriteIndented = true }));
    }

    /// <summary>Forgets the session, the local user read and what was sent, as a new process starts (stand-in only).</summary>
    public static void Reset()
    {
        s_user = null;
        s_sent.Clear();
        IsInitialized = false;
    }

    /// <summary>Starts the SDK (the local user is read from its file on first use) and calls back.</summary>
    public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null, string authResponse = null)
    {
        IsInitialized = true;
        if (onInitComplete != null)
        {
            onInitComplete();
        }
    }

    /// <summary>Reports an app launch (there is no one to report it to here).</summary>
    public static void ActivateApp()
    {
    }

    /// <summary>Signs the local user in, granting the comma-separated permissions the user does not refuse.</summary>
    public static void Login(string scope = "", FacebookDelegate callback = null)
    {
        FBResult result;
        if (!IsInitialized)
        {
            result = new FBResult(string.Empty, "FB.Login called before FB.Init");
        }
        else if (LocalUser.CancelsLogin)
        {
            result = new FBResult(ToJson(new Dictionary<string, object> { { "is_logged_in", LocalUser.LoggedIn }, { "cancelled", true } }));
        }
        else
        {
            List<string> asked = (scope ?? string.Empty).Split(',').Select(p => p.Trim()).Where(p => p.Length > 0).ToList();
            asked.Add("public_profile");
            foreach (string permission in asked)
            {
                bool refused = LocalUser.Refuses.Contains(permission);
                List<string> add = refused ? LocalUser.Declined : LocalUser.Granted;
                List<string> remove = refused ? LocalUser.Granted : LocalUser.Declined;
                remove.Remove(permission);
                if (!add.Contains(permission))
                {
                    add.Add(permission);
                }
            }
            if (!LocalUser.LoggedIn)
            {
                LocalUser.LoggedIn = true;
                LocalUser.AccessToken = Guid.NewGuid().ToString("N");
            }
            SaveLocalUser();
            result = new FBResult(ToJson(new Dictionary<string, object>
            {
                { "is_logged_in", true },
                { "user_id", LocalUser.Id },
                { "access_token", LocalUser.AccessToken },
                { "granted_scopes", string.Join(",", LocalUser.Granted) },
            }));
        }
        if (callback != null)
        {
            callback(result);
        }
    }

    /// <summary>Closes the session.</summary>
    public static void Logout()
    {
        LocalUser.LoggedIn = false;
        LocalUser.AccessToken = null;
        SaveLocalUser();
    }

    /// <summary>Answers a graph call: me, me/permissions, me/friends (GET), me/photos (POST).</summary>
    public static void API(string query, HttpMethod method, FacebookDelegate callback = null, Dictionary<string, string> formData = null)
    {
        FBResult result = Answer(query, method, formData);
        if (callback != null)
        {
            callback(result);
        }
    }

    /// <summary>Answers a graph call with a form (photo upload).</summary>
    public static void API(string query, HttpMethod method, FacebookDelegate callback, UnityEngine.WWWForm formData)
    {
        API(query, method, callback, (Dictionary<string, string>)null);
    }

    /// <summary>Sends an app request to the given friends, or to every friend not excluded (up to maxRecipients).</summary>
    public static void AppRequest(string message, string[] to = null, List<object> filters = null, string[] excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate callback = null)
    {
        SendRequest(message, to, excludeIds, maxRecipients, data, callback);
    }

    /// <summary>Sends a typed app request to the given friends.</summary>
    public static void AppRequest(string message, OGActionType actionType, string objectId, string[] to, string data = "", string title = "", FacebookDelegate callback = null)
    {
        SendRequest(message, to, null, null, data, callback);
    }

    /// <summary>Sends a typed app request to every friend not excluded (up to maxRecipients).</summary>
    public static void AppRequest(string message, OGActionType actionType, string objectId, List<object> filters = null, string[] excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate callback = null)
    {
        SendRequest(message, null, excludeIds, maxRecipients, data, callback);
    }

    /// <summary>Posts to a feed (the user's own when toId is empty).</summary>
    public static void Feed(string toId = "", string link = "", string linkName = "", string linkCaption = "", string linkDescription = "", string picture = "", string mediaSource = "", string actionName = "", string actionLink = "", string reference = "", Dictionary<string, string[]> properties = null, FacebookDelegate callback = null)
    {
        FBResult result;
        if (!IsLoggedIn)
        {
            result = NotLoggedIn();
        }
        else
        {
            string target = string.IsNullOrEmpty(toId) ? LocalUser.Id : toId;
            string id = target + "_" + NextId();
            s_sent.Add(new FacebookSentItem { Kind = "feed", Id = id, Message = linkName, To = new[] { target }, Data = link });
            result = new FBResult(ToJson(new Dictionary<string, object> { { "id", id } }));
        }
        if (callback != null)
        {
            callback(result);
        }
    }

    private static void SendRequest(string message, string[] to, string[] excludeIds, int? maxRecipients, string data, FacebookDelegate callback)
    {
        FBResult result;
        if (!IsLoggedIn)
        {
            result = NotLoggedIn();
        }
        else
        {
            IEnumerable<string> recipients = to;
            if (recipients == null)
            {
                recipients = LocalUser.Friends.Select(f => f.Id).Where(id => excludeIds == null || !excludeIds.Contains(id));
                if (maxRecipients.HasValue)
                {
                    recipients = recipients.Take(maxRecipients.Value);
                }
            }
            string[] chosen = recipients.ToArray();
            if (chosen.Length == 0)
            {
                result = new FBResult(ToJson(new Dictionary<string, object> { { "cancelled", true } }));
            }
            else
            {
                string id = NextId();
                s_sent.Add(new FacebookSentItem { Kind = "apprequest", Id = id, Message = message, To = chosen, Data = data });
                result = new FBResult(ToJson(new Dictionary<string, object> { { "request", id }, { "to", chosen } }));
            }
        }
        if (callback != null)
        {
            callback(result);
        }
    }

    private static FBResult Answer(string query, HttpMethod method, Dictionary<string, string> formData)
    {
        if (!IsLoggedIn)
        {
            return NotLoggedIn();
        }
        string path = query;
        string fields = null;
        int queryStart = path.IndexOf('?');
        if (queryStart >= 0)
        {
            foreach (string part in path.Substring(queryStart + 1).Split('&'))
            {
                if (part.StartsWith("fields="))
                {
                    fields = Uri.UnescapeDataString(part.Substring("fields=".Length));
                }
            }
            path = path.Substring(0, queryStart);
        }
        if (formData != null && formData.ContainsKey("fields"))
        {
            fields = formData["fields"];
        }
        path = path.Trim('/');
        if (path.StartsWith("v") && path.Length > 1 && char.IsDigit(path[1]))
        {
            int slash = path.IndexOf('/');
            path = slash < 0 ? string.Empty : path.Substring(slash + 1);
        }
        string[] wanted = (fields ?? "id,name").Split(',');

        if (method == HttpMethod.GET && path == "me")
        {
            return new FBResult(ToJson(Describe(LocalUser, wanted, true)));
        }
        if (method == HttpMethod.GET && path == "me/permissions")
        {
            return new FBResult(ToJson(Permissions()));
        }
        if (method == HttpMethod.GET && path == "me/friends")
        {
            List<object> friends = new List<object>();
            if (LocalUser.Granted.Contains("user_friends"))
            {
                foreach (FacebookLocalUser friend in LocalUser.Friends)
                {
                    friends.Add(Describe(friend, wanted, false));
                }
            }
            return new FBResult(ToJson(new Dictionary<string, object>
            {
                { "data", friends },
                { "summary", new Dictionary<string, object> { { "total_count", friends.Count } } },
            }));
        }
        if (method == HttpMethod.POST && path == "me/photos")
        {
            string id = NextId();
            s_sent.Add(new FacebookSentItem { Kind = "photo", Id = id, To = new[] { LocalUser.Id } });
            return new FBResult(ToJson(new Dictionary<string, object> { { "id", id }, { "post_id", LocalUser.Id + "_" + id } }));
        }
        return new FBResult(ToJson(Error("Unknown path components: /" + path, 2500)), "404 Not Found");
    }

    private static Dictionary<string, object> Describe(FacebookLocalUser user, string[] fields, bool withPermissions)
    {
        Dictionary<string, object> result = new Dictionary<string, object>();
        foreach (string field in fields)
        {
            switch (field.Trim())
            {
                case "id":
                    result["id"] = user.Id;
                    break;
                case "name":
                    result["name"] = user.Name;
                    break;
                case "picture":
                    if (!string.IsNullOrEmpty(user.PictureUrl))
                    {
                        result["picture"] = new Dictionary<string, object>
                        {
                            { "data", new Dictionary<string, object> { { "url", user.PictureUrl }, { "is_silhouette", false } } },
                        };
                    }
                    break;
                case "permissions":
                    if (withPermissions)
                    {
                        result["permissions"] = Permissions();
                    }
                    break;
            }
        }
        return result;
    }

    private static Dictionary<string, object> Permissions()
    {
        List<object> data = new List<object>();
        foreach (string permission in LocalUser.Granted)
        {
            data.Add(new Dictionary<string, object> { { "permission", permission }, { "status", "granted" } });
        }
        foreach (string permission in LocalUser.Declined)
        {
            data.Add(new Dictionary<string, object> { { "permission", permission }, { "status", "declined" } });
        }
        return new Dictionary<string, object> { { "data", data } };
    }

    private static FBResult NotLoggedIn()
    {
        return new FBResult(ToJson(Error("An active access token must be used to query information about the current user.", 2500)), "400 Bad Request");
    }

    private static Dictionary<string, object> Error(string message, int code)
    {
        return new Dictionary<string, object>
        {
            { "error", new Dictionary<string, object> { { "message", message }, { "type", "OAuthException" }, { "code", code } } },
        };
    }

    private static string NextId()
    {
        s_nextId++;
        return s_nextId.ToString();
    }

    private static string ToJson(object value)
    {
        return JsonSerializer.Serialize(value);
    }

    private static FacebookLocalUser LoadLocalUser()
    {
        FacebookLocalUser user = null;
        if (File.Exists(LocalUserPath))
        {
            user = JsonSerializer.Deserialize<FacebookLocalUser>(File.ReadAllText(LocalUserPath));
        }
        if (user == null)
        {
            user = new FacebookLocalUser();
        }
        if (string.IsNullOrEmpty(user.Id))
        {
            user.Id = (100000000000000 + new Random().Next(1, int.MaxValue)).ToString();
        }
        if (string.IsNullOrEmpty(user.Name))
        {
            user.Name = "Local Player";
        }
        user.Granted = user.Granted ?? new List<string>();
        user.Declined = user.Declined ?? new List<string>();
        user.Refuses = user.Refuses ?? new List<string>();
        user.Friends = user.Friends ?? new List<FacebookLocalUser>();
        return user;
    }
}
