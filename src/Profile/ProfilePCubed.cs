/*
 * Keeps the player's online-profile state: a pending and a validated alias, a league index, an id,
 * reward flags for the FacebookReward inbox message, a security score, the set of read app-message
 * guids, and a map of local user messages by guid. Save and Load move all of it through
 * KeyValueStorage under three keys. SaveToPrivateUserState and LoadFromPrivateUserState exchange a
 * smaller plain dictionary instead. Both load paths rebuild inbox entries by calling
 * InboxManager.Instance.CreateLocalUserMessage for each message they keep. Message types are
 * written as enum names and parsed back with Enum.Parse, so each stored name must match a
 * GameMessageType member.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using MelriLor.Core;
using MelriLor.Core.Storage;
using Inbox;

namespace Profile
{
    public class ProfilePCubed : ProfileComponent
    {
        /// <summary>
        /// Top-level storage key for the scalar-field dictionary written by Save.
        /// KeyReadAppMessages and KeyUserMessages are separate top-level entries.
        /// </summary>
        private const string PCubedStorageKey = "PPCubed";
        private const string AliasKey = "Alias";
        private const string AliasValidatedKey = "VA";
        private const string DirtyAliasKey = "DirtyA";
        private const string LeagueKey = "League";
        private const string PCubedIdKey = "PID";
        private const string TopTierKey = "TopTier";
        private const string FacebookRewardKey = "FBReward";
        private const string FacebookClaimedKey = "FBClaimed";
        private const string SecurityKey = "security";
        /// <summary>
        /// Serves both as a top-level storage key in Save and Load and as a key inside the private
        /// user state.
        /// </summary>
        private const string KeyReadAppMessages = "PMessages";
        private const string KeyUserMessages = "PUMessages";
        private const string KeyForceSaveUserState = "FUState";
        /// <summary>
        /// Used only inside the private user state; the local store keeps messages under
        /// KeyUserMessages instead.
        /// </summary>
        private const string PUSMessagesKey = "Messages";

        /// <summary>
        /// Guids of app messages already read. StoreReadAppMessage keeps this list free of
        /// duplicates, and lookups scan it linearly.
        /// </summary>
        private List<string> m_storedReadAppMessages;
        /// <summary>
        /// Each guid maps to one type, so setting the same guid again replaces its old type.
        /// </summary>
        private Dictionary<string, GameMessageType> m_localUserMessages;

        /// <summary>
        /// m_alias holds the alias most recently assigned through Alias, and m_aliasValidated the
        /// one most recently set through AliasValidated. AliasDirty decides which of the two Alias
        /// returns.
        /// </summary>
        private string m_alias;
        private string m_aliasValidated;
        private int m_currentLeague;

        /// <summary>
        /// Persisted only by Save and Load, not in the private user state.
        /// </summary>
        public long PCubedID;

        public ProfilePCubed()
        {
            m_alias = string.Empty;
            this.m_aliasValidated = string.Empty;
            
            this.AliasDirty = false;
            this.HasFacebookReward = false;
            this.ClaimedFacebookReward = false;

            // Goes through the setter, which only stores the value; the leaderboard check runs
            // only in the getter.
            CurrentLeague = 1;

            this.PCubedID = 0;
            this.SecurityScore = 0;

            m_storedReadAppMessages = new List<string>();
            m_localUserMessages = new Dictionary<string, GameMessageType>();

            ForceSaveUserState = false;
        }

        /// <summary>
        /// Returns the pending alias while it is dirty, otherwise the validated one. Example:
        /// setting Alias to "Rex" marks it dirty, so Alias reads "Rex" even while the validated
        /// value is still empty. Once AliasValidated is set, the dirty flag clears and the
        /// validated value is returned. Each set saves the whole player profile.
        /// </summary>
        public string Alias
        {
            get
            {
                return (this.AliasDirty) ? this.m_alias : this.m_aliasValidated;
            }
            set
            {
                this.m_alias = value;
                this.AliasDirty = true;
                PlayerProfile.Save();
            }
        }

        /// <summary>
        /// Write-only. Storing a validated alias clears AliasDirty, so Alias switches to this
        /// value, and then the whole profile is saved.
        /// </summary>
        public string AliasValidated
        {
            set
            {
                this.m_aliasValidated = value;
                this.AliasDirty = false;
                PlayerProfile.Save();
            }
        }

        public bool AliasDirty { get; private set; }

        public int CurrentLeague
        {
            get
            {
                // I don't like hacking in calling a method that has
                // side-effects into a property, but this is really the
                // only way for now without completely reworking some
                // of the older leaderboard code.
                if (!PersistentObjectComponent<OnlineState>.Instance.IsRegisteredInCurrentLeaderboard())
                {
                    // Recomputes the league from the player's health level whenever the online
                    // state reports no registration in the current leaderboard.
                    this.ResetCurrentLeague();
                }
                return this.m_currentLeague;
            }
            set
            {
                this.m_currentLeague = value;
            }
        }

        public bool HasFacebookReward
        {
            get;
            set;
        }

        public bool ClaimedFacebookReward
        {
            get;
            set;
        }

        public int TopTierCount
        {
            get;
            set;
        }

        public bool ForceSaveUserState 
        {
            get;
            set;
        }

        public int SecurityScore
        {
            get;
            set;
        }

        /// <summary>
        /// Linear scan with string equality, so the cost grows with the number of stored guids.
        /// </summary>
        public bool IsReadAppMessageStored(string guid)
        {
            foreach (string g in m_storedReadAppMessages)
            {
                if (g == guid)
                {
                    return true;
                }
            }

            return false;
        }
        
        /// <summary>
        /// Returns true only when the guid was new and was added. It does not save, so the caller
        /// must call Save for the change to persist.
        /// </summary>
        public bool StoreReadAppMessage(string guid)
        {
            if (!IsReadAppMessageStored(guid))
            {
                m_storedReadAppMessages.Add(guid);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Keeps only the stored guids that also appear in guids, drops the rest, then saves.
        /// Example: stored [a, b, c] with guids [b, d] leaves [b]; an empty guids list clears every
        /// stored guid.
        /// </summary>
        public void RemoveOldReadAppMessages(List<string> guids)
        {
            // Walks backwards so that RemoveAt does not shift the indices still to be visited.
            for (int i = m_storedReadAppMessages.Count - 1; i >= 0; i--)
            {
                bool shouldRemove = true;

                foreach (string gui in guids)
                {
                    if (m_storedReadAppMessages[i] == gui)
                    {
                        shouldRemove = false;
                    }
                }

                if (shouldRemove)
                {
                    m_storedReadAppMessages.RemoveAt(i);
                }
            }

            this.Save();
        }
        
        /// <summary>
        /// Looks up the league for the player's current health level and writes its LeagueIndex
        /// straight to the field, bypassing the property so the getter's check is not re-entered.
        /// </summary>
        public int ResetCurrentLeague()
        {
            League leagueDataObtained;
            Leagues.GetLeague(PlayerProfile.Level.Health, out leagueDataObtained);

            this.m_currentLeague = leagueDataObtained.LeagueIndex;

            return this.m_currentLeague;
        }

        /// <summary>
        /// Adds or replaces the entry for guid. A FacebookReward type also raises
        /// HasFacebookReward. Nothing is saved here.
        /// </summary>
        public void SetLocalUserMessage(string guid, GameMessageType type)
        {
            this.m_localUserMessages[guid] = type;
            if (type == GameMessageType.FacebookReward)
            {
                this.HasFacebookReward = true;
            }
        }

        /// <summary>
        /// The guid must already be in the map, because the indexer is read before removal.
        /// Removing a FacebookReward message marks the reward as claimed, which later makes both
        /// load paths skip such messages.
        /// </summary>
        public void RemoveLocalUserMessage(string guid)
        {
            if (this.m_localUserMessages[guid] == GameMessageType.FacebookReward)
            {
                this.ClaimedFacebookReward = true;
            }

            this.m_localUserMessages.Remove(guid);
        }

        /// <summary>
        /// Writes three separate storage entries: the scalar dictionary under PCubedStorageKey, the
        /// read-guid list under KeyReadAppMessages, and the message map under KeyUserMessages.
        /// </summary>
        public override void Save()
        {
            Dictionary<string, Value> dict = new Dictionary<string, Value>(5);
            dict[AliasKey]                  = m_alias;
            dict[AliasValidatedKey]         = m_aliasValidated;
            dict[DirtyAliasKey]             = AliasDirty;
            // Uses the field rather than the CurrentLeague getter, so saving never triggers a
            // league recompute.
            dict[LeagueKey]                 = m_currentLeague;
            dict[PCubedIdKey]               = PCubedID;
            dict[FacebookRewardKey]         = HasFacebookReward;
            dict[FacebookClaimedKey]        = ClaimedFacebookReward;
            dict[TopTierKey]                = TopTierCount;
            dict[SecurityKey]               = SecurityScore;
            dict[KeyForceSaveUserState]     = ForceSaveUserState;

            KeyValueStorage.SetDictionary(PCubedStorageKey, dict);

            Log.Debug("Saving ReadPersistentMessages");
            List<Value> readMessages = new List<Value>(m_storedReadAppMessages.Count + 1);

            foreach (string guid in m_storedReadAppMessages)
            {
                readMessages.Add(guid);
            }

            KeyValueStorage.SetList(KeyReadAppMessages, readMessages);

            Dictionary<string, Value> userMessages = new Dictionary<string, Value>(m_localUserMessages.Count + 1);
            foreach (KeyValuePair<string, GameMessageType> kvp in m_localUserMessages)
            {
                userMessages[kvp.Key] = kvp.Value.ToString(); // store messages as strings
            }

            KeyValueStorage.SetDictionary(KeyUserMessages, userMessages);
        }

        /// <summary>
        /// Builds a plain-object snapshot: messages as enum names, read guids as a copied list, and
        /// the two reward flags packed into one number. Alias is read through the property, so a
        /// pending alias is exported while dirty. AliasDirty, the league, PCubedID and
        /// ForceSaveUserState are left out.
        /// </summary>
        public override object SaveToPrivateUserState()
        {
            Dictionary<string, object> userMessages = new Dictionary<string, object>();
            foreach (KeyValuePair<string, GameMessageType> msg in m_localUserMessages)
            {
                userMessages[msg.Key] = msg.Value.ToString();
            }
            
            List<string> readMessages = new List<string>(m_storedReadAppMessages);

            Dictionary<string, object> privateUserState = new Dictionary<string, object>(4);
            privateUserState[PUSMessagesKey] = userMessages;
            privateUserState[KeyReadAppMessages] = readMessages;
            // Bit 1 is HasFacebookReward and bit 2 is ClaimedFacebookReward. For example, both set
            // gives 1 | 2 = 3, and claimed only gives 2.
            privateUserState[FacebookRewardKey] = (HasFacebookReward ? 1 : 0) | (ClaimedFacebookReward ? 2 : 0);
            privateUserState[AliasKey] = Alias;
            privateUserState[SecurityKey] = SecurityScore;

            privateUserState[TopTierKey] = TopTierCount;

            return privateUserState;
        }

        /// <summary>
        /// Merges data into the current state without clearing anything first. Keys that are absent
        /// leave their fields as they are.
        /// </summary>
        public override void LoadFromPrivateUserState(object data)
        {
            Dictionary<string, object> privateUserState = (Dictionary<string, object>)data;

            object combinedData;
            if (privateUserState.TryGetValue(FacebookRewardKey, out combinedData))
            {
                // The value must be a boxed long for these casts. A value of 3 sets both flags,
                // and 1 sets only HasFacebookReward.
                this.HasFacebookReward = ((1 & (long)combinedData) == 1);
                this.ClaimedFacebookReward = ((2 & (long)combinedData) == 2);
            }

            object alias;
            if (privateUserState.TryGetValue(AliasKey, out alias))
            {
                // The alias is handed to UserAlias instead of being written to the alias fields
                // here.
                UserAlias.Instance.SetAlias((string)alias);
            }

            // Read as a long and narrowed to int.
            SecurityScore = (int)privateUserState.TryGetData<long>(SecurityKey);

            object tierCount;
            int val;
            // Parsing the value's text accepts any boxed numeric type. A missing or unparseable
            // value leaves TopTierCount unchanged.
            if (privateUserState.TryGetValue(TopTierKey, out tierCount) && int.TryParse(tierCount.ToString(), out val))
            {
                TopTierCount = val;
            }

            object combinedMessageData;
            if (privateUserState.TryGetValue(PUSMessagesKey, out combinedMessageData))
            {
                Dictionary<string, object> messageDict = (Dictionary<string, object>)combinedMessageData;
                foreach (KeyValuePair<string, object> msg in messageDict)
                {
                    // A name that is not a GameMessageType member makes Enum.Parse throw.
                    GameMessageType type = (GameMessageType)System.Enum.Parse(typeof(GameMessageType), (string)msg.Value);
                    // A reward message always raises HasFacebookReward, but once the reward is
                    // claimed the message is neither mapped nor sent to the inbox.
                    if (type == GameMessageType.FacebookReward)
                    {
                        this.HasFacebookReward = true;
                        if (this.ClaimedFacebookReward)
                        {
                            continue; // on claiming them, we already have removed them from local map
                        }
                    }
                    
                    m_localUserMessages[msg.Key] = type;
                    // Each kept message is both recorded in the map and recreated as an inbox
                    // entry.
                    InboxManager.Instance.CreateLocalUserMessage(type, msg.Key);
                }
            }

            object readMessagesData;
            if (privateUserState.TryGetValue(KeyReadAppMessages, out readMessagesData))
            {
                // Expects a List<object>. StoreReadAppMessage drops any guid that is already
                // stored.
                List<object> readMessages = readMessagesData as List<object>;
                foreach (object guid in readMessages)
                {
                    this.StoreReadAppMessage(guid as string);
                }

                // The inbox refresh runs only when the read list was present.
                InboxManager.Instance.RefreshMessages();
            }
        }

        public override void UpgradeProfile(int currentVersion, int newVersion)
        {
        }

        /// <summary>
        /// Restores state from KeyValueStorage. If the scalar dictionary is missing, the fields
        /// keep their current values, but both collections are always cleared and refilled from
        /// their own entries.
        /// </summary>
        public override void Load()
        {
            DictionaryValue pcubedProfile;
            if (KeyValueStorage.TryGetKeyValue(PCubedStorageKey, out pcubedProfile))
            {
                m_alias = pcubedProfile.TryGetData<string>(AliasKey);
                m_aliasValidated = pcubedProfile.TryGetData<string>(AliasValidatedKey);
                this.AliasDirty = pcubedProfile.TryGetData<bool>(DirtyAliasKey);
                // The setter only stores the value, so loading causes no league recompute.
                this.CurrentLeague = pcubedProfile.TryGetData<int>(LeagueKey);
                this.PCubedID = pcubedProfile.TryGetData<long>(PCubedIdKey);
                this.TopTierCount = pcubedProfile.TryGetData<int>(TopTierKey);
                this.HasFacebookReward = pcubedProfile.TryGetData<bool>(FacebookRewardKey);
                this.ClaimedFacebookReward = pcubedProfile.TryGetData<bool>(FacebookClaimedKey);
                this.ForceSaveUserState = pcubedProfile.TryGetData<bool>(KeyForceSaveUserState);
                this.SecurityScore = pcubedProfile.TryGetData<int>(SecurityKey);
            }

            Log.Debug("Loading ReadPersistentMessages");
            m_storedReadAppMessages.Clear();

            ListValue readMessages;
            if (KeyValueStorage.TryGetKeyValue<ListValue>(KeyReadAppMessages, out readMessages))
            {
                m_storedReadAppMessages.Capacity = readMessages.Count + 1;
                foreach (Value v in readMessages)
                {
                    m_storedReadAppMessages.Add((string)v);
                }
            }

            m_localUserMessages.Clear();

            DictionaryValue userMessages;
            if (KeyValueStorage.TryGetKeyValue(KeyUserMessages, out userMessages))
            {
                foreach (KeyValuePair<string, Value> keyval in userMessages)
                {
                    // Save wrote these values as enum names. A name not in GameMessageType makes
                    // Enum.Parse throw.
                    GameMessageType messageType = (GameMessageType)System.Enum.Parse(typeof(GameMessageType), (string)keyval.Value);
                    if (messageType == GameMessageType.FacebookReward)
                    {
                        this.HasFacebookReward = true;
                        if (this.ClaimedFacebookReward)
                        {
                            continue; // on claiming them, we already have removed them from local map
                        }
                    }
                    
                    m_localUserMessages[keyval.Key] = messageType;
                    // Rebuilds an inbox entry for every kept message, in the same way as
                    // LoadFromPrivateUserState.
                    InboxManager.Instance.CreateLocalUserMessage(messageType, keyval.Key);
                }
            }

        }
    }
}
