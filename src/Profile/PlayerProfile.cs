/*
 * Holds the player's whole saved state as a lazily created singleton, and exposes its parts
 * through static properties: attack and defense card sets, level, city, monsters, energy, three
 * currencies, NUF, PCubed and session data. The first access to Instance builds the object and
 * then resets or loads it, depending on the ResetProfile setting. Load compares the stored VERSION
 * with the bundled ProfileDefaults asset. It then seeds defaults, steps the data through version
 * upgrades, or reads it as it is, and finally loads the remaining components. Save writes each
 * part back to KeyValueStorage and flushes it. A second path moves the same data to and from a
 * private user state dictionary keyed by short codes.
 */
using UnityEngine;
using System;
using System.Globalization;
using MelriLor.PCubed.Services;
using MelriLor.Core;
using MelriLor.Core.Storage;
using System.Collections.Generic;

namespace Profile 
{
    public class PlayerProfile 
    {
        /// <summary>
        /// Resources path of the ProfileDefaults asset, relative to a Resources folder and without
        /// extension; Load reads the target version and the default values from it.
        /// </summary>
        public static string DefaultProfilePath { get { return "Data/DefaultProfile"; } }

        // Key used to check for presence of a profile
        private const string KeyVersion = "VERSION";

        private ProfileCardCollection m_attackCards;
        private ProfileCardCollection m_defenseCards;
        private ProfileLevel m_level;
        private ProfileCity m_city;
        private ProfileMonster m_currentMonster;
        /// <summary>
        /// Indexed by monster id. LoadProfile rebuilds it when the stored MonCount differs, so its
        /// length is not always NumMonsters.
        /// </summary>
        private ProfileMonster[] m_monsters;
        private ProfileEnergy m_energy;
        private ProfileNUF m_nuf;
        private ProfilePCubed m_pcubed;
        private ProfileCurrency m_tokens;
        private ProfileCurrency m_currency;
        private ProfileCurrency m_cumulativePC;
        private ProfileSession m_session;
        /// <summary>
        /// Version of the data held in memory. Load sets it from storage and upgrades raise it one
        /// step at a time; it reaches storage only through Save or InitialiseDefaults.
        /// </summary>
        private int m_profileVersion;

        /// <summary>
        /// Size of the monster array built by the constructor and by Reset, and the fallback when
        /// no MonCount is stored.
        /// </summary>
        public static int NumMonsters { get { return 4; } }

        /// <summary>
        /// Cards in a full deck; a saved deck of any other length is rejected.
        /// </summary>
        public static int MaxDeckSize { get { return 12; } }

        /// <summary>
        /// The hand skill table, where the skills of equipped cards are looked up.
        /// </summary>
        public static Data.HandSkillData EquippedHandSkillsLookup { get { return Data.Database.Instance.GetData<Data.HandSkillData>(); } }

        /// <summary>
        /// Every static accessor goes through Instance, so whichever one is touched first creates
        /// and loads the profile.
        /// </summary>
        public static ProfileCardCollection AttackCards
        {
            get { return Instance.m_attackCards; }
        }

        public static ProfileCardCollection DefenseCards
        {
            get { return Instance.m_defenseCards; }
        }

        public static ProfileLevel Level
        {
            get { return Instance.m_level; }
        }

        public static ProfileCity City
        {
            get { return Instance.m_city; }
        }

        public static ProfileMonster Monster
        {
            get { return Instance.m_currentMonster; }
        }

        public static ProfileMonster[] MonsterArray
        {
            get { return Instance.m_monsters; }
            // Replacing the array does not change m_currentMonster, which can still point into the
            // old array.
            set { Instance.m_monsters = value; }
        }

        public static int CurrentMonsterIndex
        {
            // Returns -1 when no monster is current.
            get { if (Monster != null) return Monster.Index; return -1; }
            set
            {
                // Out-of-range indices and unowned monsters are ignored without error. With four
                // monsters, 4 fails MonsterArray.Length > value and -1 fails value >= 0, so the
                // current monster stays as it was.
                if (value >= 0 && MonsterArray.Length > value && Instance.m_monsters[value].IsOwned)
                {
                    Instance.m_currentMonster = Instance.m_monsters[value];
                    // A valid choice is written to storage at once, not only at the next Save.
                    KeyValueStorage.SetValue("MonCurrent", value);
                }
            }
        }

        public static int NumOwnedMonsters
        {
            get
            {
                int num = 0;
                foreach (ProfileMonster monster in Instance.m_monsters)
                {
                    if (monster.IsOwned) num++;
                }
                return num;
            }
        }

        public static ProfileEnergy Energy
        {
            get { return Instance.m_energy; }
        }

        public static ProfileCurrency Tokens
        {
            get { return Instance.m_tokens; }
        }

        public static ProfileCurrency Currency
        {
            get { return Instance.m_currency; }
        }

        public static ProfileCurrency CumulativePC
        {
            get { return Instance.m_cumulativePC; }
        }

        public static ProfileNUF NUF
        {
            get { return Instance.m_nuf; }
        }

        public static ProfilePCubed PCubed
        {
            get { return Instance.m_pcubed; }
        }

        public static ProfileSession Session
        {
            get { return Instance.m_session; }
        }

        // Singleton instance, 
        private static PlayerProfile m_instance = null;

        public static PlayerProfile Instance 
        {
            get 
            {
                // The new object is stored in m_instance before Reset or Load runs, because both
                // reach back through Instance; assigning it afterwards would re-enter this branch
                // and recurse without end.
                if (m_instance == null)
                {
                    m_instance = new PlayerProfile();

                    // When true, stored data is wiped on the first access of every run.
                    if (PlayerSettings.Instance.Config.ResetProfile)
                    {
                        Reset();
                    }
                    else
                    {
                        Load();
                    }
                }
                return m_instance;
            }
        }

        public PlayerProfile()
        {
            // These names are also the KeyValueStorage keys under which each collection saves its
            // dictionary.
            m_attackCards = new ProfileCardCollection("ATKCards");
            m_defenseCards = new ProfileCardCollection("DEFCards");

            m_level = new ProfileLevel();

            m_city = new ProfileCity();

            m_monsters = new ProfileMonster[NumMonsters];
            for (int i = 0; i < NumMonsters; i++)
            {
                m_monsters[i] = new ProfileMonster(i);
            }
            m_currentMonster = null;

            m_energy = new ProfileEnergy();
            m_tokens = new ProfileCurrency("Tokens", 0);
            m_currency = new ProfileCurrency("Premium", 0);
            m_cumulativePC = new ProfileCurrency("CumulativePC", 0);

            // The player currency increase needs to affect
            // the cumulative PC as well.
            m_currency.OnCurrencyIncreased += (increaseAmount) =>
            {
                // Only increases reach this handler, so CumulativePC grows with every premium gain
                // and is not lowered by spending; each gain is followed by a push of public user
                // state.
                m_cumulativePC.Increase(increaseAmount, true);
                MCTPCubedManager.Instance.PushPublicUserState(null);
            };

            m_pcubed = new ProfilePCubed();
            m_nuf = new ProfileNUF();

            m_session = new ProfileSession();
        }

        // Does the runtime instance exist?
        public static bool Exists()
        {
            // Lets callers test for the singleton without the side effects of Instance, which
            // would create and load a profile.
            return (m_instance != null);
        }

        /// <summary>
        /// Loads a profile from disk
        /// </summary>
        public static void Load()
        {
            Log.Info("Loading Profile");

            // Grab the defaults user data
            ProfileDefaults defaults = Resources.Load<ProfileDefaults>(PlayerProfile.DefaultProfilePath);

            // Grab the version of the profile we're loading
            Instance.m_profileVersion = (int)KeyValueStorage.GetValue(KeyVersion, -1);

            // -1 is the GetValue fallback, so a missing VERSION key, as after Reset clears
            // storage, leads to the defaults path. Stored 2 with defaults at 4 takes the upgrade
            // branch; stored 4 or 5 loads as is.
            if (Instance.m_profileVersion < 0)
            {
                // This path never calls LoadProfile. Cards and monsters come from
                // InitialiseDefaults instead.
                Log.Info("No Profile_Version found.  Initialising Default Values");

                // If no profile version is found, initialise the default values
                InitialiseDefaults(defaults);
            }
            else if (Instance.m_profileVersion < defaults.ProfileVersion)
            {
                // Upgrade the profile if we're behind
                UpgradeProfile(Instance.m_profileVersion, defaults);
            }
            else
            {
                // Load profile data as-is
                LoadProfile();
            }

            // Update the player level
            Level.Refresh();

            // These loads run on every branch, after any default keys have been written to
            // storage.
            Energy.Load();
            Tokens.Load();
            Currency.Load();
            CumulativePC.Load();
            PCubed.Load();
            NUF.Load();
            Session.Load();

            //after load, update security score
            SecurityScore.Instance.UpdateSecurityScore();
        }

        /// <summary>
        /// Initialises all default values based on our profile data
        /// </summary>
        private static void InitialiseDefaults(ProfileDefaults defaults)
        {
            // The version is written first, so a later Load finds it and does not run this path
            // again.
            KeyValueStorage.SetValue(KeyVersion, defaults.ProfileVersion);
            Instance.m_profileVersion = defaults.ProfileVersion;

            foreach (ProfileDefaults.ProfileValue value in defaults.Integers)
            {
                KeyValueStorage.SetValue(value.Key, int.Parse(value.Value));
            }

            foreach (ProfileDefaults.ProfileValue value in defaults.Floats)
            {
                // Floats use the invariant culture, so 1.5 reads the same under a locale with a
                // decimal comma. A default that fails to parse throws FormatException, and the
                // defaults after it are not written.
                KeyValueStorage.SetValue(value.Key, float.Parse(value.Value, CultureInfo.InvariantCulture));
            }

            foreach (ProfileDefaults.ProfileValue value in defaults.Bools)
            {
                KeyValueStorage.SetValue(value.Key, bool.Parse(value.Value));
            }

            foreach (ProfileDefaults.ProfileValue value in defaults.Longs)
            {
                KeyValueStorage.SetValue(value.Key, long.Parse(value.Value));
            }

            foreach (ProfileDefaults.ProfileValue value in defaults.Strings)
            {
                KeyValueStorage.SetValue(value.Key, value.Value);
            }

            // Every card also goes into Collection, which rejects duplicates. An id that is
            // repeated, or that appears in both inventory and deck, is therefore listed once
            // there, while Inventory and Deck keep every copy.
            AttackCards.Inventory.CardLimit = defaults.InventorySize;
            if (defaults.AttackCardInventory != null && defaults.AttackCardInventory.Length > 0)
            {
                foreach (int card in defaults.AttackCardInventory)
                {
                    AttackCards.Collection.AddCard(card);
                    AttackCards.Inventory.AddCard(card);
                }
            }

            // AddCard has already added the card when it returns false at the limit, and that
            // result is ignored here, so a default deck longer than AttackDeckLimit is kept whole.
            AttackCards.Deck.CardLimit = defaults.AttackDeckLimit;
            if (defaults.AttackDeck != null && defaults.AttackDeck.Length > 0)
            {
                foreach (int card in defaults.AttackDeck)
                {
                    AttackCards.Collection.AddCard(card);
                    AttackCards.Deck.AddCard(card);
                }
            }

            DefenseCards.Inventory.CardLimit = defaults.InventorySize;
            if (defaults.DefenseCardInventory != null && defaults.DefenseCardInventory.Length > 0)
            {
                foreach (int card in defaults.DefenseCardInventory)
                {
                    DefenseCards.Collection.AddCard(card);
                    DefenseCards.Inventory.AddCard(card);
                }
            }
            DefenseCards.Deck.CardLimit = defaults.DefenseDeckLimit;
            if (defaults.DefenseDeck != null && defaults.DefenseDeck.Length > 0)
            {
                foreach (int card in defaults.DefenseDeck)
                {
                    DefenseCards.Collection.AddCard(card);
                    DefenseCards.Deck.AddCard(card);
                }
            }
          
            // Save our inventory and decks
            AttackCards.Save();
            // The cards are saved here; the monster state set below reaches storage only when Save
            // runs.
            DefenseCards.Save();

            // DefaultMonsters holds indices into m_monsters: {2, 0} unlocks monsters 2 and 0 and
            // makes 2 current. The current monster is assigned directly, without
            // CurrentMonsterIndex, so there is no ownership check and no MonCurrent write. A null
            // or empty list leaves no current monster.
            if (defaults.DefaultMonsters != null && defaults.DefaultMonsters.Length > 0)
            {
                for (int monsterId = 0; monsterId < defaults.DefaultMonsters.Length; monsterId++)
                {
                    Instance.m_monsters[defaults.DefaultMonsters[monsterId]].Unlock();
                }

                // Set the first default monster
                Instance.m_currentMonster = Instance.m_monsters[defaults.DefaultMonsters[0]];
            }
        }

        /// <summary>
        /// Upgrades a Version N profile to a Version N+1 profile
        /// </summary>
        /// <param name="profileVersion"></param>
        /// <returns></returns>
        private static void UpgradeProfile(int profileVersion, ProfileDefaults defaults)
        {
            // C# evaluates arguments left to right, so the first one gets the old value and the
            // second the incremented one: 2 becomes PerformUpgrade(2, 3). LoadProfile then reads
            // the upgraded data.
            PerformUpgrade(profileVersion, profileVersion += 1, defaults);

            LoadProfile();
        }

        private static void PerformUpgrade(int currentVersion, int nextVersion, ProfileDefaults defaults)
        {
            // Recursion ends once the version reaches the defaults version. Starting from 2 with
            // defaults at 4: 2→3, then 3→4, then PerformUpgrade(4, 5) returns at once.
            if (currentVersion >= defaults.ProfileVersion)
            {
                // no further to upgrade
                return;
            }

            // Each step passes the same version pair to every component listed; Level and the
            // monsters get no upgrade call.
            AttackCards.UpgradeProfile(currentVersion, nextVersion);
            DefenseCards.UpgradeProfile(currentVersion, nextVersion);
            City.UpgradeProfile(currentVersion, nextVersion);
            Energy.UpgradeProfile(currentVersion, nextVersion);
            Tokens.UpgradeProfile(currentVersion, nextVersion);
            Currency.UpgradeProfile(currentVersion, nextVersion);
            CumulativePC.UpgradeProfile(currentVersion, nextVersion);
            PCubed.UpgradeProfile(currentVersion, nextVersion);
            NUF.UpgradeProfile(currentVersion, nextVersion);
            Session.UpgradeProfile(currentVersion, nextVersion);

            // Only memory changes here; VERSION in storage is updated when Save runs.
            Instance.m_profileVersion = nextVersion;

            Debug.Log(string.Format("[Profile] Upgraded profile from version {0} to {1}", currentVersion, nextVersion));

            // Chain upgrade executions together until we hit the current version
            PerformUpgrade(currentVersion += 1, nextVersion += 1, defaults);
        }

        private static void LoadProfile()
        {
            // Card collections and city are read before the monsters.
            AttackCards.Load();
            DefenseCards.Load();

            City.Load();

            // Number of monsters we have saved
            int monsterCount = (int)KeyValueStorage.GetValue("MonCount", NumMonsters);
            // A stored count that differs from the array length rebuilds the array with fresh
            // monsters. MonCount 3 gives indices 0 to 2, and Save writes that length back.
            if (Instance.m_monsters.Length != monsterCount)
            {
                Instance.m_monsters = new ProfileMonster[monsterCount];

                for (int i = 0; i < monsterCount; i++)
                {
                    Instance.m_monsters[i] = new ProfileMonster(i);
                }
            }

            // Ensure monsters' state are correct
            foreach (ProfileMonster monster in Instance.m_monsters)
            {
                // The monsters must load before the index is set below, because the setter accepts
                // only an owned monster. A missing MonCurrent yields -1, which the setter ignores.
                monster.Load();
            }

            // Which monster do they have equipped?
            CurrentMonsterIndex = (int)KeyValueStorage.GetValue("MonCurrent", -1);
        }

        /// <summary>
        /// Saves everything!
        /// </summary>
        public static void Save()
        {
            // Components are written first, then VERSION, MonCount and MonCurrent. Flush runs
            // last, after every value has been set.
            Debug.Log("Saving Profile");

            AttackCards.Save();
            DefenseCards.Save();

            City.Save();

            Energy.Save();
            Tokens.Save();
            Currency.Save();
            CumulativePC.Save();
            PCubed.Save();
            NUF.Save();
            Session.Save();

            KeyValueStorage.SetValue(KeyVersion, Instance.m_profileVersion);

            // MonCount lets LoadProfile size the monster array to match.
            KeyValueStorage.SetValue("MonCount", Instance.m_monsters.Length);
            foreach (ProfileMonster monster in Instance.m_monsters)
            {
                monster.Save();
            }

            // -1 is stored when no monster is current.
            KeyValueStorage.SetValue("MonCurrent", PlayerProfile.CurrentMonsterIndex);

            //security score has saved, update it
            SecurityScore.Instance.UpdateSecurityScore();

            Log.Info("Flushing KVS to disk");
            KeyValueStorage.Flush();
        }

        /// <summary>
        /// Deletes the currently loaded profile and all associated data.  Profile is left in an uninitialised state.
        /// </summary>
        public static void Reset()
        {
            // Energy, Level, the currencies and Session keep their objects and are reloaded from
            // the emptied storage; the card sets are cleared and the other parts are rebuilt.
            Log.Info("Profile Reset");

            AttackCards.Clear();
            DefenseCards.Clear();
            Instance.m_city = new ProfileCity();

            Instance.m_monsters = new ProfileMonster[NumMonsters];
            for (int i = 0; i < NumMonsters; i++)
            {
                Instance.m_monsters[i] = new ProfileMonster(i);
            }
            Instance.m_currentMonster = null;

            Instance.m_pcubed = new ProfilePCubed();
            Instance.m_nuf = new ProfileNUF();

            // With storage empty, the Load that follows finds no VERSION and runs
            // InitialiseDefaults; Save then persists the seeded profile.
            KeyValueStorage.Clear();

            Load();
            Save();
        }

        /// <summary>
        /// Unlocks all monsters.  Useful for soaks or editor testing.
        /// </summary>
        public static void UnlockAllMonsters()
        {
            foreach (ProfileMonster monster in Instance.m_monsters)
            {
                // Does not change the current monster and does not save.
                if (!monster.IsOwned) monster.Unlock();
            }
        }

        /// <summary>
        /// Save profile data relevant to the private user state object
        /// </summary>
        public static void SaveToPrivateUserState(PrivateUserStateService service)
        {
            // Timestamp
            service.SetUserStateData("TS", Utilities.CurrentTime());

            // City/Stage
            service.SetUserStateData("CT", City.SaveToPrivateUserState());

            // Monsters
            for (int i = 0; i < Instance.m_monsters.Length; i++)
            {
                // One key per monster, M0 to M3 with four monsters. Validation and loading rebuild
                // the same names from the local array length, so a dictionary with fewer monsters
                // fails validation and extra entries are ignored.
                service.SetUserStateData(string.Format("M{0}", i), Instance.m_monsters[i].SaveToPrivateUserState());
            }

            // -1 is sent when no monster is current.
            service.SetUserStateData("MID", CurrentMonsterIndex);

            // Simple values, free for all
            service.SetUserStateData("HP", Level.Health);
            service.SetUserStateData("ENG", Energy.Current);
            service.SetUserStateData("PC", Currency.Current);
            service.SetUserStateData("TK", Tokens.Current);

            // Calculated levels as arrays
            service.SetUserStateData("NUF", NUF.SaveToPrivateUserState());
            service.SetUserStateData("FBR", PCubed.SaveToPrivateUserState());

            // Decks and inventories
            service.SetUserStateData("AD", CardEncodingHelper.EncodeCardIDsToString(AttackCards.Deck.Cards));
            // Only card ids are sent; inventory and deck limits are not part of this state.
            service.SetUserStateData("AI", CardEncodingHelper.EncodeCardIDsToString(AttackCards.Inventory.Cards));
            service.SetUserStateData("DD", CardEncodingHelper.EncodeCardIDsToString(DefenseCards.Deck.Cards));
            service.SetUserStateData("DI", CardEncodingHelper.EncodeCardIDsToString(DefenseCards.Inventory.Cards));

            // Session Info
            service.SetUserStateData("PS", Session.SaveToPrivateUserState());
        }

        /// <summary>
        /// Checks the private user state data dictionary has all the keys required to successfully push this profile.
        /// </summary>
        /// <param name="stateDict"></param>
        /// <returns></returns>
        public static bool ValidatePrivateUserState(Dictionary<string, object> stateDict)
        {
            // result accumulates with &=, which does not short-circuit, so every key is checked.
            // PS is not among the required keys.
            bool result = true;

            // Make sure all the required keys are present
            result &= stateDict.ContainsKey("TS");

            result &= stateDict.ContainsKey("CT");

            for (int i = 0; i < Instance.m_monsters.Length; i++)
            {
                result &= stateDict.ContainsKey(string.Format("M{0}", i));
            }

            result &= stateDict.ContainsKey("MID");

            result &= stateDict.ContainsKey("HP");
            result &= stateDict.ContainsKey("ENG");
            result &= stateDict.ContainsKey("PC");
            result &= stateDict.ContainsKey("TK");
            result &= stateDict.ContainsKey("NUF");
            result &= stateDict.ContainsKey("FBR");

            result &= stateDict.ContainsKey("AI");
            result &= stateDict.ContainsKey("DI");

            // If the keys are present, validate the data content of special containers
            object encodedAttackDeck, encodedDefenseDeck;
            // TryGetValue both checks that each deck is present and fetches its encoded string for
            // decoding.
            result &= stateDict.TryGetValue("AD", out encodedAttackDeck);
            result &= stateDict.TryGetValue("DD", out encodedDefenseDeck);

            // Decoding runs only if every earlier check passed. A value that is not a string
            // throws InvalidCastException here.
            if (result)
            {
                // If attack/defense decks are invalid lengths, clearly profile data is corrupted
                List<int> decodedAttackDeck = CardEncodingHelper.DecodeCardIDsFromString((string)encodedAttackDeck);
                // A deck must decode to exactly MaxDeckSize cards, which matches the deck limit set
                // in ProfileCardCollection.
                result &= (decodedAttackDeck.Count == MaxDeckSize);

                List<int> decodedDefenseDeck = CardEncodingHelper.DecodeCardIDsFromString((string)encodedDefenseDeck);
                // An attack or defense deck of 11 or 13 cards makes the result false, even when
                // every key is present.
                result &= (decodedDefenseDeck.Count == MaxDeckSize);
            }

            return result;
        }

        /// <summary>
        /// Load profile data from private user state.
        /// </summary>
        /// <param name="stateDict"></param>
        public static void LoadFromPrivateUserState(Dictionary<string, object> stateDict)
        {
            // City
            City.LoadFromPrivateUserState(stateDict["CT"]);

            // Monsters
            for (int i = 0; i < Instance.m_monsters.Length; i++)
            {
                // Indexing the dictionary throws KeyNotFoundException on a missing key, so this
                // should only be given a dictionary that ValidatePrivateUserState accepted.
                Instance.m_monsters[i].LoadFromPrivateUserState(stateDict[string.Format("M{0}", i)]);
            }
            // Level is refreshed once all monsters are loaded.
            Level.Refresh();

            // MID must be boxed as a long: the inner cast is an unboxing and throws
            // InvalidCastException for any other boxed type. It comes after the monster loads,
            // because the setter ignores an unowned monster.
            CurrentMonsterIndex = (int)(long)stateDict["MID"];

            // These Try calls take the whole dictionary and a key, unlike City and the monsters,
            // which index it directly.
            Energy.TryLoadFromPrivateUserState(stateDict, "ENG");
            Currency.TryLoadFromPrivateUserState(stateDict, "PC");
            Tokens.TryLoadFromPrivateUserState(stateDict, "TK");
            PCubed.TryLoadFromPrivateUserState(stateDict, "FBR");

            // Decks and inventories
            AttackCards.Deck.LoadFromPrivateUserState(stateDict["AD"]);
            // Each list's contents are replaced by the decoded ids, while its card limit is kept.
            AttackCards.Inventory.LoadFromPrivateUserState(stateDict["AI"]);
            DefenseCards.Deck.LoadFromPrivateUserState(stateDict["DD"]);
            DefenseCards.Inventory.LoadFromPrivateUserState(stateDict["DI"]);

            // Clear any new cards, as we should refresh to what we have synced
            AttackCards.NewCards.ClearAll();
            // Clearing also fires each collection's OnNewCardCountChanged, so listeners see the
            // reset count.
            DefenseCards.NewCards.ClearAll();

            // Account States
            NUF.TryLoadFromPrivateUserState(stateDict, "NUF");
            Session.TryLoadFromPrivateUserState(stateDict, "PS");
        }
    }
}
