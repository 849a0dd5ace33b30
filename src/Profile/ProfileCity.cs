/*
 * Tracks the city's experience, level and milestone, plus the levels of six upgradable stats.
 * Experience gains become level-ups: each level raises one stat chosen by weighted random, and
 * every milestone level raises all six. AddExperience computes the new level, then calls LevelUp
 * once per level gained, and LevelUp may hand off to MilestoneUp. Each step records old and new
 * stat values into one shared LevelUpData. Save and Load use a local dictionary with long keys,
 * while the private user state pair uses short keys. ProfileExtension reads saved dictionaries and
 * falls back to defaults for missing keys.
 */
using System;
using System.Collections.Generic;

namespace Profile
{
    public class ProfileCity : ProfileComponent
    {
        /// <summary>
        /// Indices into LevelUp's weights array and the stat ids passed to AddStatIncrease. Count
        /// sizes that array, so a new stat must go before Count and also needs handling in
        /// LevelUp's weighting and switch.
        /// </summary>
        public enum CityStats
        {
            CriticalDmg, CriticalChance,
            RarityMultiplier_Bronze, RarityMultiplier_Silver, RarityMultiplier_Gold, RarityMultiplier_Diamond,
            Count
        }
        /// <summary>
        /// Level-to-value table fetched once in the constructor; every stat getter reads through
        /// it.
        /// </summary>
        private CityLevelData m_data;

        private ObfuscatedInt m_exp;
        private ObfuscatedInt m_level;

        public int Exp { get { return m_exp; } }
        public int Level { get { return m_level; } }

        /// <summary>
        /// Starts at 1 and rises only in MilestoneUp; it is saved and loaded rather than derived
        /// from Level.
        /// </summary>
        public int Milestone { get; private set; }

        public int CriticalDmgLvl { get; private set; }
        public int CriticalChanceLvl { get; private set; }
        /// <summary>
        /// One entry per Data.CardRarity value, indexed by the enum's integer value and sized in
        /// the constructor.
        /// </summary>
        public int[] RarityMultiplierLvls { get; private set; }

        /// <summary>
        /// Inherited from the player level
        /// </summary>
        public int Health
        {
            // Not stored by the city; it follows the player level, so it changes whenever
            // ProfileLevel.Refresh runs.
            get { return PlayerProfile.Level.Health; }
        }

        public float CriticalDmg
        {
            get
            {
                return m_data.CriticalDmg(CriticalDmgLvl);
            }
        }

        public float CriticalChance
        {
            get
            {
                return m_data.CriticalChance(CriticalChanceLvl);
            }
        }

        public float RarityMultiplier(Data.CardRarity r)
        {
            // Indexes by the rarity's integer value, so the enum values must stay within the array
            // that the constructor sized from the enum count.
            return m_data.RarityMultiplier(r, RarityMultiplierLvls[(int)r]);
        }

        public ProfileCity()
        {
            m_data = Data.Database.Instance.GetData<CityLevelData>();

            // Sized before Reset so that Reset's loop has entries to set.
            RarityMultiplierLvls = new int[System.Enum.GetValues(typeof(Data.CardRarity)).Length];

            Reset();
        }

        /// <summary>
        /// Also run by the constructor. Sets every stat level and the milestone to 1 and experience
        /// to 0 without saving, so a caller who wants the reset kept must call Save.
        /// </summary>
        public void Reset()
        {
            m_level = 1;
            Milestone = 1;
            m_exp = 0;
            CriticalDmgLvl = 1;
            CriticalChanceLvl = 1;
            for (int i = 0; i < RarityMultiplierLvls.Length; i++)
                RarityMultiplierLvls[i] = 1;
        }

        public void AddExperience(int exp)
        {
            // Stop gaining exp once capped
            if (Level >= ExperienceUtility.LevelCap)
                return;

            // Snapshot of experience, level and health before any change, so the reward flow can
            // compare old and new values. LevelUp and MilestoneUp append their stat increases to
            // this same object.
            LevelUpData lvlData = new LevelUpData(Exp, Level, Health);
            // Records the pre-gain experience for the rewards flow, even when no level is gained.
            PersistentObjectComponent<TemporaryRewards>.Instance.LastCityXP = Exp;

            int currLvl;
            int currExp;
            // Yields the resulting experience and level without touching this object; m_level is
            // only advanced by LevelUp below.
            ExperienceUtility.CalculateLevelChange(exp, Exp, out currExp, Level, out currLvl, false);

            // Experience is written at once, but the level is not: it rises one step at a time so
            // that each level gets its own stat reward.
            m_exp = currExp;

            // Leveled up
            if (currLvl > Level)
            {
                // Each LevelUp adds exactly one to Level. For example, level 4 gaining enough for
                // level 7 calls LevelUp three times, all recording into lvlData.
                while (currLvl > Level)
                {
                    LevelUp(lvlData);
                }
                // Reported once, after all levels are applied, with the combined changes.
                PersistentObjectComponent<TemporaryRewards>.Instance.CityLeveledUp(lvlData);
            }

            // Saves even when no level changed, so the new experience is persisted.
            Save();
        }

        /// <summary>
        /// Public and callable outside AddExperience; it neither changes experience nor checks
        /// LevelCap.
        /// </summary>
        public void LevelUp(LevelUpData lvlUpData)
        {
            // Every city level, milestone or not, refills energy to the current maximum.
            PlayerProfile.Energy.FillToMax();

            // Raised before the milestone test, and MilestoneUp calls ProfileLevel.Refresh, so the
            // refreshed player level already sees the new city level.
            m_level = Level + 1;

            // Increase Milestone
            if (Level % ExperienceUtility.LevelsPerMilestone == 0)
            {
                // On each level that is a multiple of LevelsPerMilestone, all six stats rise
                // instead of one random stat.
                MilestoneUp(lvlUpData);
            }
            //level up
            else
            {
                // One weight per CityStats entry, indexed by the enum values.
                float[] weights = new float[(int)CityStats.Count];

                // Find our highest city level so the weights are based upon that
                int highestLvl = 0;
                if (CriticalDmgLvl > highestLvl)
                    highestLvl = CriticalDmgLvl;
                if (CriticalChanceLvl > highestLvl)
                    highestLvl = CriticalChanceLvl;
                if (RarityMultiplierLvls[(int)Data.CardRarity.Bronze] > highestLvl)
                    highestLvl = RarityMultiplierLvls[(int)Data.CardRarity.Bronze];
                if (RarityMultiplierLvls[(int)Data.CardRarity.Silver] > highestLvl)
                    highestLvl = RarityMultiplierLvls[(int)Data.CardRarity.Silver];
                if (RarityMultiplierLvls[(int)Data.CardRarity.Gold] > highestLvl)
                    highestLvl = RarityMultiplierLvls[(int)Data.CardRarity.Gold];
                if (RarityMultiplierLvls[(int)Data.CardRarity.Diamond] > highestLvl)
                    highestLvl = RarityMultiplierLvls[(int)Data.CardRarity.Diamond];


                // Each weight is (highest+1)*100/(own+1), which favours lagging stats. With
                // CriticalDmg at 3 and the rest at 1, basePercent is 400, so CriticalDmg gets
                // 400/4 = 100 and each other stat 400/2 = 200, before the table weights are added.
                float basePercent = (highestLvl + 1f) * 100f;
                // Take our highest level and divide it up into %'s of the total stats
                weights[(int)CityStats.CriticalDmg] = basePercent / (CriticalDmgLvl + 1);
                weights[(int)CityStats.CriticalChance] = basePercent / (CriticalChanceLvl + 1);
                weights[(int)CityStats.RarityMultiplier_Bronze] = basePercent / (RarityMultiplierLvls[(int)Data.CardRarity.Bronze] + 1);
                weights[(int)CityStats.RarityMultiplier_Silver] = basePercent / (RarityMultiplierLvls[(int)Data.CardRarity.Silver] + 1);
                weights[(int)CityStats.RarityMultiplier_Gold] = basePercent / (RarityMultiplierLvls[(int)Data.CardRarity.Gold] + 1);
                weights[(int)CityStats.RarityMultiplier_Diamond] = basePercent / (RarityMultiplierLvls[(int)Data.CardRarity.Diamond] + 1);

                // Come up with a weight for each stat we are upgrading
                weights[(int)CityStats.CriticalDmg] += m_data.CriticalDmgWeight;
                // The table weights sit on top of the level-based part, so they still bias the
                // pick when all stats share one level.
                weights[(int)CityStats.CriticalChance] += m_data.CriticalChanceWeight;
                weights[(int)CityStats.RarityMultiplier_Bronze] += m_data.RarityBuffWeight(Data.CardRarity.Bronze);
                weights[(int)CityStats.RarityMultiplier_Silver] += m_data.RarityBuffWeight(Data.CardRarity.Silver);
                weights[(int)CityStats.RarityMultiplier_Gold] += m_data.RarityBuffWeight(Data.CardRarity.Gold);
                weights[(int)CityStats.RarityMultiplier_Diamond] += m_data.RarityBuffWeight(Data.CardRarity.Diamond);

                // If we're at the max level, set the weight to 0, which prevents us from upgrading that stat
                if (CriticalDmgLvl == ExperienceUtility.StatLevelCap(false))
                    weights[(int)CityStats.CriticalDmg] = 0;
                // Zeroing comes after the table weights are added, so a table weight cannot keep a
                // stat that is exactly at the cap in the draw.
                if (CriticalChanceLvl == ExperienceUtility.StatLevelCap(false))
                    weights[(int)CityStats.CriticalChance] = 0;
                if (RarityMultiplierLvls[(int)Data.CardRarity.Bronze] == ExperienceUtility.StatLevelCap(false))
                    weights[(int)CityStats.RarityMultiplier_Bronze] = 0;
                if (RarityMultiplierLvls[(int)Data.CardRarity.Silver] == ExperienceUtility.StatLevelCap(false))
                    weights[(int)CityStats.RarityMultiplier_Silver] = 0;
                if (RarityMultiplierLvls[(int)Data.CardRarity.Gold] == ExperienceUtility.StatLevelCap(false))
                    weights[(int)CityStats.RarityMultiplier_Gold] = 0;
                if (RarityMultiplierLvls[(int)Data.CardRarity.Diamond] == ExperienceUtility.StatLevelCap(false))
                    weights[(int)CityStats.RarityMultiplier_Diamond] = 0;

                // Perform a weighted random on our weights to determine which stat we're going to increase
                int chosenStat = RandomUtility.WeightedRandom(weights);
                // The index is cast back to CityStats. Each case re-checks the cap before raising
                // a level, so a capped pick changes nothing and records no increase.
                switch ((CityStats)chosenStat)
                {
                    case CityStats.CriticalDmg:
                        if (CriticalDmgLvl < ExperienceUtility.StatLevelCap(false))
                        {
                            // The value is read before and after the increment, so AddStatIncrease
                            // gets the table's old and new values.
                            float prevCritDmg = CriticalDmg;
                            CriticalDmgLvl++;
                            lvlUpData.AddStatIncrease(chosenStat, prevCritDmg, CriticalDmg);
                        }
                        break;
                    case CityStats.CriticalChance:
                        if (CriticalChanceLvl < ExperienceUtility.StatLevelCap(false))
                        {
                            float prevCritChance = CriticalChance;
                            CriticalChanceLvl++;
                            lvlUpData.AddStatIncrease(chosenStat, prevCritChance, CriticalChance);
                        }
                        break;
                    case CityStats.RarityMultiplier_Bronze:
                        if (RarityMultiplierLvls[(int)Data.CardRarity.Bronze] < ExperienceUtility.StatLevelCap(false))
                        {
                            // Same pattern for each rarity: the multiplier at the old level, then
                            // at the new one.
                            float prevMult = RarityMultiplier(Data.CardRarity.Bronze);
                            RarityMultiplierLvls[(int)Data.CardRarity.Bronze]++;
                            lvlUpData.AddStatIncrease(chosenStat, prevMult, RarityMultiplier(Data.CardRarity.Bronze));
                        }
                        break;
                    case CityStats.RarityMultiplier_Silver:
                        if (RarityMultiplierLvls[(int)Data.CardRarity.Silver] < ExperienceUtility.StatLevelCap(false))
                        {
                            float prevMult = RarityMultiplier(Data.CardRarity.Silver);
                            RarityMultiplierLvls[(int)Data.CardRarity.Silver]++;
                            lvlUpData.AddStatIncrease(chosenStat, prevMult, RarityMultiplier(Data.CardRarity.Silver));
                        }
                        break;
                    case CityStats.RarityMultiplier_Gold:
                        if (RarityMultiplierLvls[(int)Data.CardRarity.Gold] < ExperienceUtility.StatLevelCap(false))
                        {
                            float prevMult = RarityMultiplier(Data.CardRarity.Gold);
                            RarityMultiplierLvls[(int)Data.CardRarity.Gold]++;
                            lvlUpData.AddStatIncrease(chosenStat, prevMult, RarityMultiplier(Data.CardRarity.Gold));
                        }
                        break;
                    case CityStats.RarityMultiplier_Diamond:
                        if (RarityMultiplierLvls[(int)Data.CardRarity.Diamond] < ExperienceUtility.StatLevelCap(false))
                        {
                            float prevMult = RarityMultiplier(Data.CardRarity.Diamond);
                            RarityMultiplierLvls[(int)Data.CardRarity.Diamond]++;
                            lvlUpData.AddStatIncrease(chosenStat, prevMult, RarityMultiplier(Data.CardRarity.Diamond));
                        }
                        break;
                    // Any index outside the six stats, Count included, leaves every stat
                    // unchanged.
                    default: break;
                }
            }

            // Persists after each single level, so a run of several level-ups saves several times.
            Save();

            // Publishes public state on every level-up, passing no callback.
            PersistentObjectComponent<MCTPCubedManager>.Instance.PushPublicUserState(null);

            // Fires once per level, milestone levels included.
            AnalyticsManager.OnCityLevelUp();
        }

        /// <summary>
        /// Called from LevelUp after Level has already been raised.
        /// </summary>
        public void MilestoneUp(LevelUpData lvlUpData)
        {
            Milestone++;

            // Recomputes the player level from the city and monster levels; Health reads through
            // that level, so later Health reads reflect the change.
            PlayerProfile.Level.Refresh();

            // Flag for the reward flow, on the same LevelUpData that LevelUp fills.
            lvlUpData.MilestoneIncreased = true;

            int cap = ExperienceUtility.StatLevelCap(false);
            int levelCap = ExperienceUtility.LevelCap;

            float prevCritDmg = CriticalDmg;
            CriticalDmgLvl++;
            // Each stat rises by one and is clamped to the cap. Once the city is at or above
            // LevelCap, the stat is set straight to the cap. For example, with a cap of 10 and
            // CriticalDmgLvl at 4 at the top level, it goes 4 to 10, and the recorded increase
            // spans that whole jump.
            if (Level >= levelCap || CriticalDmgLvl > cap)
                CriticalDmgLvl = cap;
            lvlUpData.AddStatIncrease((int)CityStats.CriticalDmg, prevCritDmg, CriticalDmg);

            float prevCritChance = CriticalChance;
            CriticalChanceLvl++;
            if (Level >= levelCap || CriticalChanceLvl > cap)
                CriticalChanceLvl = cap;
            lvlUpData.AddStatIncrease((int)CityStats.CriticalChance, prevCritChance, CriticalChance);

            // prevMult is reused for all four rarities, and each is read just before its own
            // increment.
            float prevMult = RarityMultiplier(Data.CardRarity.Bronze);
            RarityMultiplierLvls[(int)Data.CardRarity.Bronze]++;
            if (Level >= levelCap || RarityMultiplierLvls[(int)Data.CardRarity.Bronze] > cap)
                RarityMultiplierLvls[(int)Data.CardRarity.Bronze] = cap;
            lvlUpData.AddStatIncrease((int)CityStats.RarityMultiplier_Bronze, prevMult, RarityMultiplier(Data.CardRarity.Bronze));

            prevMult = RarityMultiplier(Data.CardRarity.Silver);
            RarityMultiplierLvls[(int)Data.CardRarity.Silver]++;
            if (Level >= levelCap || RarityMultiplierLvls[(int)Data.CardRarity.Silver] > cap)
                RarityMultiplierLvls[(int)Data.CardRarity.Silver] = cap;
            lvlUpData.AddStatIncrease((int)CityStats.RarityMultiplier_Silver, prevMult, RarityMultiplier(Data.CardRarity.Silver));


            prevMult = RarityMultiplier(Data.CardRarity.Gold);
            RarityMultiplierLvls[(int)Data.CardRarity.Gold]++;
            if (Level >= levelCap || RarityMultiplierLvls[(int)Data.CardRarity.Gold] > cap)
                RarityMultiplierLvls[(int)Data.CardRarity.Gold] = cap;
            lvlUpData.AddStatIncrease((int)CityStats.RarityMultiplier_Gold, prevMult, RarityMultiplier(Data.CardRarity.Gold));


            prevMult = RarityMultiplier(Data.CardRarity.Diamond);
            RarityMultiplierLvls[(int)Data.CardRarity.Diamond]++;
            if (Level >= levelCap || RarityMultiplierLvls[(int)Data.CardRarity.Diamond] > cap)
                RarityMultiplierLvls[(int)Data.CardRarity.Diamond] = cap;
            lvlUpData.AddStatIncrease((int)CityStats.RarityMultiplier_Diamond, prevMult, RarityMultiplier(Data.CardRarity.Diamond));

            // MilestoneUp saves, and LevelUp saves again right after it returns.
            Save();
        }

        public override void Save()
        {
            MelriLor.Core.Log.Debug("Saving City");
            // The capacity is only a hint; the dictionary grows as needed.
            Dictionary<string, MelriLor.Core.Storage.Value> storage = new Dictionary<string, MelriLor.Core.Storage.Value>(9);

            // Long-form keys, used only by Save and Load; they differ from the short keys in
            // SaveToPrivateUserState.
            storage["Exp"] = Exp;
            storage["Lvl"] = Level;
            storage["MS"] = Milestone;
            storage["CritD"] = CriticalDmgLvl;
            storage["CritC"] = CriticalChanceLvl;
            foreach (Data.CardRarity r in System.Enum.GetValues(typeof(Data.CardRarity)))
            {
                // The key is built from the rarity's name, e.g. Bronze gives "RMBronze", and Load
                // must build it the same way.
                storage[string.Format("RM{0}", r)] = RarityMultiplierLvls[(int)r];
            }

            MelriLor.Core.Storage.KeyValueStorage.SetDictionary("City", storage);
        }

        /// <summary>
        /// Returns a plain dictionary whose rarity keys use the numeric value, e.g. a rarity with
        /// value 2 gives "RM2", unlike the name-based keys in Save.
        /// </summary>
        public override object SaveToPrivateUserState()
        {
            Dictionary<string, object> storage = new Dictionary<string, object>();

            storage["E"] = Exp;
            storage["L"] = Level;
            storage["M"] = Milestone;
            storage["CD"] = CriticalDmgLvl;
            storage["CC"] = CriticalChanceLvl;
            foreach (Data.CardRarity r in System.Enum.GetValues(typeof(Data.CardRarity)))
            {
                storage[string.Format("RM{0}", (int)r)] = RarityMultiplierLvls[(int)r];
            }

            return storage;
        }

        public override void Load()
        {
            MelriLor.Core.Log.Debug("Loading City");
            MelriLor.Core.Storage.DictionaryValue storage;
            // When nothing is stored under "City", the current values are kept; after construction
            // those are the Reset defaults.
            if (MelriLor.Core.Storage.KeyValueStorage.TryGetKeyValue("City", out storage))
            {
                m_exp = (int)storage["Exp"];
                m_level = (int)storage["Lvl"];
                Milestone = (int)storage["MS"];
                CriticalDmgLvl = (int)storage["CritD"];
                CriticalChanceLvl = (int)storage["CritC"];
                foreach (Data.CardRarity r in System.Enum.GetValues(typeof(Data.CardRarity)))
                {
                    // Reads back the name-based keys that Save wrote.
                    RarityMultiplierLvls[(int)r] = (int)storage[string.Format("RM{0}", r)];
                }
            }
        }

        public override void LoadFromPrivateUserState(object data)
        {
            // Null or non-dictionary input leaves the city unchanged.
            Dictionary<string, object> storage = data as Dictionary<string, object>;
            if (storage != null)
            {
                // Each number is unboxed as long, then narrowed to int. A value boxed as int would
                // throw InvalidCastException here, so the incoming dictionary must hold longs.
                m_exp = (int)(long)storage["E"];
                m_level = (int)(long)storage["L"];
                Milestone = (int)(long)storage["M"];
                CriticalDmgLvl = (int)(long)storage["CD"];
                CriticalChanceLvl = (int)(long)storage["CC"];
                foreach (Data.CardRarity r in System.Enum.GetValues(typeof(Data.CardRarity)))
                {
                    // Reads the numeric-value keys that SaveToPrivateUserState wrote.
                    RarityMultiplierLvls[(int)r] = (int)(long)storage[string.Format("RM{0}", (int)r)];
                }
            }
        }

        public override void UpgradeProfile(int currentVersion, int newVersion)
        { }
    }
}
public static class ProfileExtension
{
    /// <summary>
    /// Loads the component only when the key is found; otherwise the component keeps its current
    /// state.
    /// </summary>
    public static void TryLoadFromPrivateUserState(this ProfileComponent component, Dictionary<string, object> data, string key)
    {
        object dataObj = null;
        if (MelriLor.PCubed.Helpers.TryGetTypedValue(data, key, out dataObj))
        {
            component.LoadFromPrivateUserState(dataObj);
        }
    }

    /// <summary>
    /// Returns default(T) when the key is missing (0, false, or null for a string); when the key is
    /// present, the stored data is cast to T.
    /// </summary>
    public static T TryGetData<T>(this MelriLor.Core.Storage.DictionaryValue storage, string key) where T : IConvertible
    {
        T outData = default(T);

        MelriLor.Core.Storage.Value obj;
        if (storage.TryGetValue(key, out obj))
        {
            outData = (T)obj.Data;
        }

        return outData;
    }

    /// <summary>
    /// Same fallback for plain dictionaries. The (T) cast on an object unboxes, so a boxed long
    /// read as int throws instead of converting.
    /// </summary>
    public static T TryGetData<T>(this Dictionary<string, object> storage, string key) where T : IConvertible
    {
        T outData = default(T);

        object obj;
        if (storage.TryGetValue(key, out obj))
        {
            outData = (T)obj;
        }

        return outData;
    }
}
/// <summary>
/// The contract each profile part implements: local Load and Save, UpgradeProfile between versions,
/// and a pair for reading and writing the private user state.
/// </summary>
public abstract class ProfileComponent
{
    public enum ProfileConstants
    {
        version_1_0_1 = 20,
        version_1_0_2 = 21
    }

    public abstract void Load();
    public abstract void Save();
    public abstract void UpgradeProfile(int currentVersion, int newVersion);

    public abstract void LoadFromPrivateUserState(object data);
    public abstract object SaveToPrivateUserState();
}
