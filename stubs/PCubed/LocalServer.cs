// Stand-in for the PCubed back end (server not present): one in-process server keeping accounts, states, leaderboards, messages, tournaments, reward claims and matches in Application.persistentDataPath/pcubed-server/state.json, with its settings and resource files under PCubed/Server/.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace MelriLor.PCubed
{
    /// <summary>
    /// The local server: answers the client's requests from what it stored. Public members other than Current are for the start and tests.
    /// </summary>
    public class LocalServer
    {
        private static readonly JsonSerializerOptions s_json = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };

        private readonly string m_statePath;
        private readonly string m_filesFolder;
        private readonly int m_appVersion;
        private readonly Dictionary<string, object> m_settings;
        private readonly ServerState m_state;

        /// <summary>Opens the server the config points at, reading its settings and stored state.</summary>
        public LocalServer(ConnectionConfig config)
        {
            m_filesFolder = Path.IsPathRooted(config.ServerFilesFolder) ? config.ServerFilesFolder : Path.Combine(AppContext.BaseDirectory, config.ServerFilesFolder);
            m_statePath = Path.Combine(Application.persistentDataPath, config.ServerDataFolder, "state.json");
            m_appVersion = config.AppVersion;
            m_settings = (Dictionary<string, object>)TreeJson.Parse(File.ReadAllText(Path.Combine(m_filesFolder, "settings.json")));
            m_state = File.Exists(m_statePath) ? JsonSerializer.Deserialize<ServerState>(File.ReadAllText(m_statePath), s_json) : new ServerState();
            Current = this;
        }

        /// <summary>The server opened last (by PCubedManager.Connect).</summary>
        public static LocalServer Current { get; private set; }

        /// <summary>Added to the local clock to give the server's time (stand-in only: lets a test move time on).</summary>
        public static TimeSpan ClockOffset { get; set; }

        /// <summary>The server's time, UTC.</summary>
        public DateTime Now
        {
            get { return DateTime.UtcNow + ClockOffset; }
        }

        /// <summary>The leaderboard of the running tournament.</summary>
        public string CurrentLeaderboardName
        {
            get
            {
                RollTournament();
                return BoardName(m_state.Tournament);
            }
        }

        /// <summary>Creates a user with an alias, public state and level (as if it had played elsewhere); returns its id.</summary>
        public long AddUser(string alias, string publicState, long level)
        {
            Account account = CreateAccount("seed-" + Guid.NewGuid().ToString("N"));
            account.Alias = alias;
            account.PublicState = publicState;
            account.Level = level;
            Save();
            return account.ID;
        }

        /// <summary>Links a user to a Facebook id and name, as if it had signed in with Facebook elsewhere (stand-in only).</summary>
        public void LinkFacebook(long userID, string facebookID, string name)
        {
            m_state.Accounts[userID].FacebookID = facebookID;
            m_state.Accounts[userID].Name = name;
            Save();
        }

        /// <summary>Sets a user's score on a leaderboard.</summary>
        public void SetScore(string leaderboard, long userID, long score)
        {
            Board(leaderboard)[userID] = score;
            Save();
        }

        /// <summary>The whole leaderboard in rank order, as the client receives rows.</summary>
        public List<Dictionary<string, object>> ReadLeaderboard(string leaderboard)
        {
            return ScoreRows(leaderboard, 0, true, int.MaxValue).Cast<Dictionary<string, object>>().ToList();
        }

        /// <summary>Sends a message to one user, as another user would.</summary>
        public void SendMessage(long toUserID, Dictionary<string, object> data, int expiryDays)
        {
            m_state.Accounts[toUserID].Messages.Add(NewMessage(data, expiryDays, 0));
            Save();
        }

        /// <summary>Posts a message to every user (an app message: announcements, sales, events).</summary>
        public void PostAppMessage(Dictionary<string, object> data, int expiryDays)
        {
            m_state.AppMessages.Add(NewMessage(data, expiryDays, 0));
            Save();
        }

        /// <summary>A user's unread, unexpired messages: data plus "from", "push_title", "push_message", "deep_link".</summary>
        public List<Dictionary<string, object>> GetMessages(long userID)
        {
            return Unread(m_state.Accounts[userID]).Select(m =>
            {
                Dictionary<string, object> row = (Dictionary<string, object>)TreeJson.Parse(m.Data);
                row["from"] = m.FromUserID;
                row["push_title"] = m.PushTitle;
                row["push_message"] = m.PushMessage;
                row["deep_link"] = m.DeepLink;
                return row;
            }).ToList();
        }

        /// <summary>A user's public state string.</summary>
        public string GetPublicState(long userID)
        {
            return m_state.Accounts[userID].PublicState;
        }

        /// <summary>A user's cloud save (null when none).</summary>
        public Dictionary<string, object> GetPrivateState(long userID)
        {
            string data = m_state.Accounts[userID].PrivateData;
            return data == null ? null : (Dictionary<string, object>)TreeJson.Parse(data);
        }

        /// <summary>Replaces a user's cloud save as another device would (a new revision).</summary>
        public void SetPrivateState(long userID, Dictionary<string, object> data)
        {
            StorePrivateState(m_state.Accounts[userID], data);
            Save();
        }

        /// <summary>Bans or unbans a user.</summary>
        public void SetBanned(long userID, bool banned)
        {
            m_state.Accounts[userID].Banned = banned;
            Save();
        }

        /// <summary>Ends the running tournament now: prizes go out as LeaderboardReward messages and the next one starts.</summary>
        public void EndTournament()
        {
            RollTournament();
            m_state.Tournament.End = NowSeconds;
            RollTournament();
            Save();
        }

        internal Error Handle(Request request, out Dictionary<string, object> reply)
        {
            Dictionary<string, object> answer = new Dictionary<string, object>();
            reply = answer;
            try
            {
                if (m_appVersion < SettingLong("MinAppVersion"))
                {
                    return Error.OldAppVersion;
                }
                RollTournament();
                Dictionary<string, object> arguments = (Dictionary<string, object>)TreeJson.Copy(request.Arguments);
                Error error;
                if (request.Path.StartsWith("/user/login_"))
                {
                    error = Login(request.Path, arguments, answer);
                }
                else
                {
                    Account me = FindSession(request.User);
                    error = me == null ? Error.InvalidSession : me.Banned ? Error.UserBanned : Serve(request.Path, me, arguments, answer);
                }
                Save();
                reply = (Dictionary<string, object>)TreeJson.Copy(answer);
                return error;
            }
            catch (Exception e)
            {
                Debug.LogError("[LocalServer] " + request.Path + " failed: " + e);
                return Error.InternalError;
            }
        }

        private Error Login(string path, Dictionary<string, object> arguments, Dictionary<string, object> answer)
        {
            Account account;
            if (path == "/user/login_device")
            {
                string device = (string)arguments["device_id"];
                account = m_state.Accounts.Values.FirstOrDefault(a => a.DeviceID == device) ?? CreateAccount(device);
            }
            else if (path == "/user/login_token")
            {
                string type = (string)arguments["auth_type"];
                string id = (string)arguments["auth_id"];
                string token = (string)arguments["token"];
                account = m_state.Accounts.Values.FirstOrDefault(a => a.Token == token && (type == "facebook" ? a.FacebookID == id : a.DeviceID == id));
                if (account == null)
                {
                    return Error.InvalidSession;
                }
            }
            else
            {
                return Error.HTTPUnhandled;
            }
            if (account.Banned)
            {
                return Error.UserBanned;
            }
            FillUser(account, answer, true);
            return Error.None;
        }

        private Error Serve(string path, Account me, Dictionary<string, object> arguments, Dictionary<string, object> answer)
        {
            switch (path)
            {
                case "/user/alias":
                    string alias = ((string)arguments["alias"] ?? string.Empty).Trim();
                    alias = alias.Substring(0, Math.Min(alias.Length, (int)SettingLong("MaxAliasLength")));
                    if (alias.Length == 0)
                    {
                        return Error.InvalidRequest;
                    }
                    me.Alias = alias;
                    FillUser(me, answer, true);
                    return Error.None;
                case "/user/link_facebook":
                    string facebookID = (string)arguments["fb_id"];
                    Account linked = m_state.Accounts.Values.FirstOrDefault(a => a.FacebookID == facebookID);
                    if (linked == null)
                    {
                        me.FacebookID = facebookID;
                        me.Name = (string)arguments["fb_name"];
                        linked = me;
                    }
                    FillUser(linked, answer, true);
                    return Error.None;
                case "/user/friends":
                    List<object> facebookIDs = (List<object>)arguments["fb_ids"];
                    answer["friends"] = m_state.Accounts.Values.Where(a => a.ID != me.ID && a.FacebookID != null && facebookIDs.Contains(a.FacebookID))
                        .Select(a => (object)FillUser(a, new Dictionary<string, object>(), false)).ToList();
                    return Error.None;
                case "/time":
                    answer["time_ms"] = NowMs;
                    return Error.None;
                case "/public_state/set":
                    me.PublicState = (string)arguments["state"];
                    return Error.None;
                case "/private_state/get":
                    answer["revision"] = me.PrivateRevision;
                    answer["data"] = me.PrivateData == null ? null : TreeJson.Parse(me.PrivateData);
                    return Error.None;
                case "/private_state/set":
                    answer["revision"] = StorePrivateState(me, arguments["data"]);
                    return Error.None;
                case "/leaderboard/read":
                    answer["scores"] = ScoreRows((string)arguments["name"], me.ID, (string)arguments["type"] == "top", (long)arguments["count"]);
                    return Error.None;
                case "/messages/fetch":
                    answer["messages"] = FetchMessages(me);
                    return Error.None;
                case "/messages/send":
                    Account to;
                    if (!m_state.Accounts.TryGetValue((long)arguments["to"], out to))
                    {
                        return Error.InvalidRequest;
                    }
                    StoredMessage sent = NewMessage(arguments["data"], (long)arguments["expiry_days"], me.ID);
                    sent.PushTitle = (string)arguments["push_title"];
                    sent.PushMessage = (string)arguments["push_message"];
                    sent.DeepLink = (string)arguments["deep_link"];
                    to.Messages.Add(sent);
                    answer["to"] = to.ID;
                    return Error.None;
                case "/messages/read":
                    foreach (StoredMessage message in me.Messages.Where(m => m.ID.ToString() == (string)arguments["guid"]))
                    {
                        message.Read = true;
                    }
                    return Error.None;
                case "/config/list":
                    answer["resources"] = ListResources();
                    return Error.None;
                case "/reward/claim":
                    RewardRecord reward;
                    if (!m_state.Rewards.TryGetValue((string)arguments["guid"], out reward) || reward.UserID != me.ID || reward.Claimed)
                    {
                        return Error.InvalidRequest;
                    }
                    reward.Claimed = true;
                    answer["items"] = reward.Items.Cast<object>().ToList();
                    return Error.None;
                case "/matching/find":
                case "/matching/with_users":
                    return MakeMatches(path, me, arguments, answer);
                case "/matching/refresh":
                    return RefreshMatches(me, arguments, answer);
                case "/matching/submit_result":
                    return SubmitResult(me, arguments, answer);
                default:
                    return Error.HTTPUnhandled;
            }
        }

        private Error RefreshMatches(Account me, Dictionary<string, object> arguments, Dictionary<string, object> answer)
        {
            List<object> ids = (List<object>)arguments["match_ids"];
            answer["matches"] = m_state.Matches.Values.Where(m => m.UserID == me.ID && ids.Contains(m.ID)).Select(m =>
            {
                m.ValidUntil = NowSeconds + SettingLong("MatchValiditySeconds");
                return (object)new Dictionary<string, object> { { "match_id", m.ID }, { "valid_until", m.ValidUntil } };
            }).ToList();
            return Error.None;
        }

        private Error MakeMatches(string path, Account me, Dictionary<string, object> arguments, Dictionary<string, object> answer)
        {
            string leaderboard = (string)arguments["lb_name"];
            Dictionary<long, long> board = Board(leaderboard);
            long myScore = Enter(board, me.ID);
            IEnumerable<Account> opponents;
            if (path == "/matching/find")
            {
                me.Level = (long)arguments["level"];
                foreach (MatchRecord old in m_state.Matches.Values.Where(m => m.UserID == me.ID && m.ValidUntil < NowSeconds).ToList())
                {
                    m_state.Matches.Remove(old.ID);
                }
                opponents = m_state.Accounts.Values.Where(a => a.ID != me.ID && !a.Banned && !string.IsNullOrEmpty(a.PublicState))
                    .OrderBy(a => Math.Abs(a.Level - me.Level)).ThenBy(a => Math.Abs(Score(board, a.ID) - myScore)).Take((int)SettingLong("MatchCount"));
            }
            else
            {
                List<object> ids = (List<object>)arguments["opponent_ids"];
                opponents = ids.Where(id => m_state.Accounts.ContainsKey((long)id)).Select(id => m_state.Accounts[(long)id]);
            }
            List<object> rows = new List<object>();
            foreach (Account opponent in opponents.ToList())
            {
                MatchRecord match = new MatchRecord
                {
                    ID = Guid.NewGuid().ToString("N"),
                    UserID = me.ID,
                    OpponentID = opponent.ID,
                    Leaderboard = leaderboard,
                    PointsWin = SettingLong("PointsPerWin") + Math.Max(0, Score(board, opponent.ID) - myScore) / SettingLong("PointsDiffDivisor"),
                    ValidUntil = NowSeconds + SettingLong("MatchValiditySeconds"),
                };
                m_state.Matches[match.ID] = match;
                rows.Add(new Dictionary<string, object>
                {
                    { "match_id", match.ID },
                    { "opponent_id", opponent.ID },
                    { "rank", RankOf(leaderboard, opponent.ID) },
                    { "points_win", match.PointsWin },
                    { "valid_until", match.ValidUntil },
                    { "alias", opponent.Alias },
                    { "user_state", opponent.PublicState },
                });
            }
            answer["matches"] = rows;
            answer["user"] = new Dictionary<string, object> { { "rank", RankOf(leaderboard, me.ID) }, { "score", myScore } };
            return Error.None;
        }

        private Error SubmitResult(Account me, Dictionary<string, object> arguments, Dictionary<string, object> answer)
        {
            MatchRecord match;
            if (!m_state.Matches.TryGetValue((string)arguments["match_id"], out match) || match.UserID != me.ID)
            {
                return Error.InvalidRequest;
            }
            m_state.Matches.Remove(match.ID);
            Dictionary<long, long> board = Board(match.Leaderboard);
            Enter(board, me.ID);
            long rankBefore = RankOf(match.Leaderboard, me.ID);
            long result = (long)arguments["result"];
            long won = 0;
            long stolen = 0;
            if (result > 0)
            {
                won = match.PointsWin;
                stolen = board.ContainsKey(match.OpponentID) ? Math.Min(board[match.OpponentID], match.PointsWin) : 0;
                if (stolen > 0)
                {
                    board[match.OpponentID] -= stolen;
                }
            }
            else if (result < 0)
            {
                won = -Math.Min(board[me.ID], SettingLong("PointsPerLoss"));
            }
            board[me.ID] += won;
            answer["user_rank_before"] = rankBefore;
            answer["user_rank_after"] = RankOf(match.Leaderboard, me.ID);
            answer["user_points_won"] = won;
            answer["opp_points_stolen"] = stolen;
            answer["leaderboard_data"] = new Dictionary<string, object> { { "scores", ScoreRows(match.Leaderboard, me.ID, false, (long)arguments["num_lb_results"]) } };
            return Error.None;
        }

        private List<object> FetchMessages(Account me)
        {
            List<object> rows = Unread(me).Select(m => MessageRow(m.ID.ToString(), true, m.ExpiryMs, TreeJson.Parse(m.Data))).ToList();
            rows.AddRange(m_state.AppMessages.Where(m => m.ExpiryMs > NowMs).Select(m => MessageRow("app-" + m.ID, false, m.ExpiryMs, TreeJson.Parse(m.Data))));
            Tournament tournament = m_state.Tournament;
            Dictionary<string, object> announcement = (Dictionary<string, object>)TreeJson.Copy(m_settings["Announcement"]);
            announcement["LeaderboardName"] = BoardName(tournament);
            announcement["Rewards"] = TreeJson.Copy(m_settings["RewardTiers"]);
            rows.Add(MessageRow("tournament-" + tournament.Index, false, tournament.End * 1000, announcement));
            return rows;
        }

        private IEnumerable<StoredMessage> Unread(Account account)
        {
            return account.Messages.Where(m => !m.Read && m.ExpiryMs > NowMs);
        }

        private static object MessageRow(string guid, bool userMessage, long expiryMs, object data)
        {
            return new Dictionary<string, object>
            {
                { "guid", guid },
                { "type", (long)Services.MessageType.User },
                { "user_message", userMessage },
                { "expiry_ms", expiryMs },
                { "data", data },
            };
        }

        private List<object> ListResources()
        {
            string folder = Path.Combine(m_filesFolder, "Resources");
            if (!Directory.Exists(folder))
            {
                return new List<object>();
            }
            return Directory.GetFileSystemEntries(folder).Where(e => !Path.GetFileName(e).StartsWith(".")).OrderBy(e => e).Select(entry => (object)new Dictionary<string, object>
            {
                { "name", Path.GetFileNameWithoutExtension(entry) },
                { "url", new Uri(Path.GetFullPath(entry)).AbsoluteUri },
                { "values", File.Exists(entry) && entry.EndsWith(".json") ? TreeJson.Parse(File.ReadAllText(entry)) : null },
            }).ToList();
        }

        private void RollTournament()
        {
            long length = (long)(Convert.ToDouble(m_settings["TournamentLengthHours"]) * 3600);
            if (m_state.Tournament == null)
            {
                m_state.Tournament = new Tournament { Index = 1, End = NowSeconds + length };
            }
            while (NowSeconds >= m_state.Tournament.End)
            {
                Tournament ended = m_state.Tournament;
                AwardPrizes(ended);
                m_state.Tournament = new Tournament { Index = ended.Index + 1, End = ended.End + length };
            }
        }

        private void AwardPrizes(Tournament tournament)
        {
            string leaderboard = BoardName(tournament);
            List<KeyValuePair<long, long>> ranked = Ranked(leaderboard);
            List<Dictionary<string, object>> tiers = ((List<object>)m_settings["RewardTiers"]).Cast<Dictionary<string, object>>().ToList();
            for (int i = 0; i < ranked.Count; i++)
            {
                long rank = i + 1;
                Account account = m_state.Accounts[ranked[i].Key];
                long league = LeagueOf(account.Level);
                List<Dictionary<string, object>> leagueTiers = tiers.Where(t => LongOr(t, "partition", 0) == league).ToList();
                if (leagueTiers.Count == 0)
                {
                    continue;
                }
                int tierIndex = leagueTiers.FindIndex(t => rank >= LongOr(t, "min_rank", 0) && rank <= LongOr(t, "max_rank", 0));
                tierIndex = tierIndex < 0 ? leagueTiers.Count - 1 : tierIndex;
                List<object> rewards = (List<object>)leagueTiers[tierIndex]["rewards"];
                RewardRecord reward = new RewardRecord
                {
                    GUID = Guid.NewGuid().ToString("N"),
                    UserID = account.ID,
                    Items = rewards.Cast<Dictionary<string, object>>().SelectMany(r => ((List<object>)r["items"]).Cast<Dictionary<string, object>>().Select(item => (string)item["data"])).ToList(),
                };
                m_state.Rewards[reward.GUID] = reward;
                Dictionary<string, object> data = (Dictionary<string, object>)TreeJson.Copy(m_settings["RewardMessage"]);
                data["LeaderboardName"] = leaderboard;
                data["Rank"] = rank;
                data["Tier"] = (tierIndex + 1).ToString();
                data["Reward"] = reward.GUID;
                data["RewardContent"] = rewards;
                account.Messages.Add(NewMessage(data, SettingLong("RewardMessageDays"), 0));
            }
        }

        private long LeagueOf(long level)
        {
            List<Dictionary<string, object>> leagues = ((List<object>)m_settings["Leagues"]).Cast<Dictionary<string, object>>().ToList();
            Dictionary<string, object> league = leagues.Where(l => LongOr(l, "min_level", 0) <= level).OrderByDescending(l => LongOr(l, "min_level", 0)).FirstOrDefault() ?? leagues[0];
            return LongOr(league, "partition", 0);
        }

        private List<object> ScoreRows(string leaderboard, long userID, bool top, long count)
        {
            List<KeyValuePair<long, long>> ranked = Ranked(leaderboard);
            int index = ranked.FindIndex(p => p.Key == userID);
            int start = top || index < 0 ? 0 : (int)Math.Max(0, Math.Min(index - count / 2, ranked.Count - count));
            List<object> rows = new List<object>();
            for (int i = start; i < ranked.Count && rows.Count < count; i++)
            {
                Account account = m_state.Accounts[ranked[i].Key];
                rows.Add(new Dictionary<string, object>
                {
                    { "user_id", account.ID },
                    { "rank", (long)(i + 1) },
                    { "score", ranked[i].Value },
                    { "alias", account.Alias },
                    { "user_state", account.PublicState ?? string.Empty },
                });
            }
            return rows;
        }

        private List<KeyValuePair<long, long>> Ranked(string leaderboard)
        {
            return Board(leaderboard).OrderByDescending(p => p.Value).ThenBy(p => p.Key).ToList();
        }

        private long RankOf(string leaderboard, long userID)
        {
            List<KeyValuePair<long, long>> ranked = Ranked(leaderboard);
            int index = ranked.FindIndex(p => p.Key == userID);
            return index < 0 ? ranked.Count + 1 : index + 1;
        }

        private long Score(Dictionary<long, long> board, long userID)
        {
            long score;
            return board.TryGetValue(userID, out score) ? score : SettingLong("StartScore");
        }

        /// <summary>Puts the user on the board with the start score if not there yet; returns the user's score.</summary>
        private long Enter(Dictionary<long, long> board, long userID)
        {
            board[userID] = Score(board, userID);
            return board[userID];
        }

        private Dictionary<long, long> Board(string leaderboard)
        {
            Dictionary<long, long> board;
            if (!m_state.Leaderboards.TryGetValue(leaderboard, out board))
            {
                board = new Dictionary<long, long>();
                m_state.Leaderboards[leaderboard] = board;
            }
            return board;
        }

        private string BoardName(Tournament tournament)
        {
            return (string)m_settings["TournamentName"] + "_" + tournament.Index;
        }

        private Account CreateAccount(string device)
        {
            Account account = new Account { ID = m_state.NextUserID++, DeviceID = device, Token = Guid.NewGuid().ToString("N") };
            m_state.Accounts[account.ID] = account;
            return account;
        }

        private Account FindSession(User user)
        {
            Account account;
            return user != null && m_state.Accounts.TryGetValue(user.PCubedID, out account) && account.Token == user.PrimaryAuthService.Token ? account : null;
        }

        private static Dictionary<string, object> FillUser(Account account, Dictionary<string, object> answer, bool withToken)
        {
            answer["user_id"] = account.ID;
            answer["alias"] = account.Alias;
            answer["name"] = string.IsNullOrEmpty(account.Name) ? account.Alias : account.Name;
            answer["auth_type"] = account.FacebookID != null ? "facebook" : "anonymous";
            answer["auth_id"] = account.FacebookID ?? account.DeviceID;
            if (withToken)
            {
                answer["token"] = account.Token;
            }
            return answer;
        }

        private static long StorePrivateState(Account account, object data)
        {
            account.PrivateData = TreeJson.Write(data);
            return ++account.PrivateRevision;
        }

        private StoredMessage NewMessage(object data, long expiryDays, long from)
        {
            return new StoredMessage { ID = m_state.NextMessageID++, FromUserID = from, Data = TreeJson.Write(data), ExpiryMs = NowMs + expiryDays * 86400000L };
        }

        private long SettingLong(string key)
        {
            return Convert.ToInt64(m_settings[key]);
        }

        private static long LongOr(Dictionary<string, object> tree, string key, long defaultValue)
        {
            object value;
            return tree.TryGetValue(key, out value) ? Convert.ToInt64(value) : defaultValue;
        }

        private long NowSeconds
        {
            get { return new DateTimeOffset(Now).ToUnixTimeSeconds(); }
        }

        private long NowMs
        {
            get { return new DateTimeOffset(Now).ToUnixTimeMilliseconds(); }
        }

        private void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(m_statePath));
            File.WriteAllText(m_statePath, JsonSerializer.Serialize(m_state, s_json));
        }

        private class Account
        {
            public long ID;
            public string Token;
            public string DeviceID;
            public string FacebookID;
            public string Name = string.Empty;
            public string Alias = string.Empty;
            public string PublicState;
            public long Level;
            public bool Banned;
            public long PrivateRevision;
            public string PrivateData;
            public List<StoredMessage> Messages = new List<StoredMessage>();
        }

        private class StoredMessage
        {
            public long ID;
            public long FromUserID;
            public string Data;
            public long ExpiryMs;
            public bool Read;
            public string PushTitle;
            public string PushMessage;
            public string DeepLink;
        }

        private class Tournament
        {
            public long Index;
            public long End;
        }

        private class MatchRecord
        {
            public string ID;
            public long UserID;
            public long OpponentID;
            public string Leaderboard;
            public long PointsWin;
            public long ValidUntil;
        }

        private class RewardRecord
        {
            public string GUID;
            public long UserID;
            public List<string> Items = new List<string>();
            public bool Claimed;
        }

        private class ServerState
        {
            public long NextUserID = 1;
            public long NextMessageID = 1;
            public Dictionary<long, Account> Accounts = new Dictionary<long, Account>();
            public Tournament Tournament;
            public Dictionary<string, Dictionary<long, long>> Leaderboards = new Dictionary<string, Dictionary<long, long>>();
            public Dictionary<string, MatchRecord> Matches = new Dictionary<string, MatchRecord>();
            public Dictionary<string, RewardRecord> Rewards = new Dictionary<string, RewardRecord>();
            public List<StoredMessage> AppMessages = new List<StoredMessage>();
        }
    }
}
