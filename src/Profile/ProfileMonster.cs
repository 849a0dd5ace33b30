/*
 * Holds one monster's progress for the player: ownership, experience, level, milestone and a level
 * for each of ten upgradeable stats. The stat values themselves are computed on each read by the
 * static monster data, looked up by index, from those levels. AddExperience turns gained
 * experience into levels through ExperienceUtility and calls LevelUp once per level gained; one
 * shared LevelUpData records the before and after value of every stat that changed. An ordinary
 * level raises one stat picked by a weighted draw that favours low stats, while every level that
 * is a multiple of LevelsPerMilestone raises the milestone and all stats together. The state is
 * saved in two formats: local key-value storage under "Mon{Index}", and a dictionary with short
 * keys for the private user state.
 */
using System.Collections.Generic;
using MelriLor.Core;
using MelriLor.Core.Storage;

namespace Profile
{
    public class ProfileMonster : ProfileComponent
    {
        /// <summary>
        /// Each member's position gives its slot in the probability array built in LevelUp and the
        /// stat index passed to LevelUpData.AddStatIncrease, so members must not be reordered;
        /// Count is the array length, not a stat. The element entries are matched to Data.Element
        /// by name in LevelUp, so their order here does not follow Data.Element's numbering.
        /// </summary>
        public enum MonsterStats
        {
            MegazoneAtkDmg,
            MegazoneChargeRate,
            CriticalDmg,
            CriticalChance,
            InteractionBuff,
            GatchaChance,
            ElementMultiplier_Red,
            ElementMultiplier_Green,
            ElementMultiplier_Blue,
            ElementMultiplier_Yellow,
            Count
        }

        /// <summary>
        /// The index must be valid in the database's monster collection. The element array gets one
        /// slot per Data.Element value, and the class indexes it with (int)element, so those values
        /// must run from zero with no gaps. Reset has to run after the array is allocated because
        /// it loops over it.
        /// </summary>
        public ProfileMonster(int index)
        {
            MonsterData = Data.Database.Instance.GetData<Data.MonsterData>()[index];
            Index = index;
            ElementMultiplierLvls = new int[System.Enum.GetValues(typeof(Data.Element)).Length];
            IsOwned = false;
            Reset();
        }

        /// <summary>
        /// Chooses both the database entry read in the constructor and the storage key "Mon{Index}"
        /// used by Save and Load.
        /// </summary>
        public int Index { get; set; }

        #region Data
        public Data.Monster MonsterData { get; private set; }

        public int MonsterID { get { return MonsterData.MonsterID; } }
        public Data.Element Element { get { return MonsterData.Element; } }

        public string Name { get { return MonsterData.Name; } }
        #endregion

        public bool IsOwned { get; set; }

        #region Profile
        public int Exp { get; private set; }
        public int Level { get; private set; }
        public int Milestone { get; private set; }

        public int MegazoneAtkDmgLvl { get; private set; }
        public int MegazoneChargeRateLvl { get; private set; }
        public int CriticalDmgLvl { get; private set; }
        public int CriticalChanceLvl { get; private set; }
        public int InteractionBuffLvl { get; private set; }
        public int GatchaChanceLvl { get; private set; }
        /// <summary>
        /// Indexed by (int)Data.Element; every slot starts at 1 after Reset.
        /// </summary>
        public int[] ElementMultiplierLvls { get; private set; }
        #endregion

        #region Computed Values
        /// <summary>
        /// Read from the player's level, not from this monster, so every monster reports the same
        /// health.
        /// </summary>
        public int Health { get { return PlayerProfile.Level.Health; } }

        /// <summary>
        /// Each computed value is recalculated from the current stat level on every read, so it
        /// changes as soon as a level changes; LevelUp and MilestoneUp rely on this to capture the
        /// before and after values around each increment.
        /// </summary>
        public int MegazoneAtkDmg { get { return MonsterData.MegazoneDmg(MegazoneAtkDmgLvl); } }
        public float MegazoneChargeRate { get { return MonsterData.MegazoneCharge(MegazoneChargeRateLvl); } }
        public float CriticalDmg { get { return MonsterData.CriticalDmg(CriticalDmgLvl); } }
        public float CriticalChance { get { return MonsterData.CriticalChance(CriticalChanceLvl); } }
        public float InteractionBuff { get { return MonsterData.InteractionBuff(InteractionBuffLvl); } }
        public int GatchaChance { get { return MonsterData.GatchaChance(GatchaChanceLvl); } }

        public float ElementMultiplier(Data.Element e) { return MonsterData.ElementalMultiplier(e, ElementMultiplierLvls[(int)e]); }
        #endregion

        /// <summary>
        /// Every stat level starts at 1, not 0. IsOwned and Index are left alone, and nothing is
        /// saved here.
        /// </summary>
        public void Reset()
        {
            Level = 1;
            Milestone = 1;
            Exp = 0;
            MegazoneAtkDmgLvl = 1;
            MegazoneChargeRateLvl = 1;
            CriticalDmgLvl = 1;
            CriticalChanceLvl = 1;
            InteractionBuffLvl = 1;
            GatchaChanceLvl = 1;
            for (int i = 0; i < ElementMultiplierLvls.Length; ++i)
                ElementMultiplierLvls[i] = 1;
        }

        /// <summary>
        /// Saves before notifying analytics, so the unlock is stored even if the analytics call
        /// fails.
        /// </summary>
        public void Unlock()
        {
            IsOwned = true;
            Save();
            AnalyticsManager.OnMonsterUnlocked(this);
        }

        /// <summary>
        /// At or above LevelCap the gained experience is dropped and nothing is saved.
        /// </summary>
        public void AddExperience(int exp)
        {
            if (Level >= ExperienceUtility.LevelCap)
                return;

            // Captures experience, level and health before any change, so the reward screen can
            // compare them with the later values.
            LevelUpData lvlUpData = new LevelUpData(Exp, Level, Health);

            int expLeft;
            int newLevel;
            // The utility receives the gained amount together with the current Exp and Level, and
            // returns the remaining experience and the level it reaches.
            ExperienceUtility.CalculateLevelChange(exp, Exp, out expLeft, Level, out newLevel, true);

            // Exp is overwritten with the remainder the utility returns, not added to.
            Exp = expLeft;

            if (newLevel > Level)
            {
                // Each LevelUp raises Level by exactly one, so the loop runs newLevel minus Level
                // times. For example, going from 4 to 7 makes three calls, each with its own stat
                // roll and save, and all of them add to the same lvlUpData.
                while (newLevel > Level)
                    LevelUp(lvlUpData);

                // The collected level-up data is handed to the temporary rewards only when at
                // least one level was gained.
                PersistentObjectComponent<TemporaryRewards>.Instance.MonsterLeveledUp(lvlUpData);
            }

            // Saves even when no level was gained, so the new Exp still persists.
            Save();
        }

        /// <summary>
        /// Refills the player's energy on every level gained, including milestone levels.
        /// </summary>
        public void LevelUp(LevelUpData lvlUpData)
        {
            PlayerProfile.Energy.FillToMax();

            Level++;

            // The check uses the level just reached. For example, with LevelsPerMilestone 5, going
            // from 4 to 5 runs MilestoneUp and skips the single-stat roll.
            if (Level % ExperienceUtility.LevelsPerMilestone == 0)
            {
                MilestoneUp(lvlUpData);
            }
            else
            {

                float[] probabilities = new float[(int)MonsterStats.Count];

                // Finds the highest of all ten stat levels. It is the reference for the weights
                // below.
                int max = 0;
                if (MegazoneAtkDmgLvl > max)
                    max = MegazoneAtkDmgLvl;
                if (MegazoneChargeRateLvl > max)
                    max = MegazoneChargeRateLvl;
                if (CriticalDmgLvl > max)
                    max = CriticalDmgLvl;
                if (CriticalChanceLvl > max)
                    max = CriticalChanceLvl;
                if (InteractionBuffLvl > max)
                    max = InteractionBuffLvl;
                if (GatchaChanceLvl > max)
                    max = GatchaChanceLvl;
                if (ElementMultiplierLvls[(int)Data.Element.Blue] > max)
                    max = ElementMultiplierLvls[(int)Data.Element.Blue];
                if (ElementMultiplierLvls[(int)Data.Element.Green] > max)
                    max = ElementMultiplierLvls[(int)Data.Element.Green];
                if (ElementMultiplierLvls[(int)Data.Element.Red] > max)
                    max = ElementMultiplierLvls[(int)Data.Element.Red];
                if (ElementMultiplierLvls[(int)Data.Element.Yellow] > max)
                    max = ElementMultiplierLvls[(int)Data.Element.Yellow];

                // Each stat's weight is (max + 1) * 100 / (its level + 1), so the highest stat
                // gets exactly 100 and lower stats get more. For example, with max 3, baseProb is
                // 400: a stat at level 3 gets 100 and a stat at level 1 gets 200, twice as likely
                // before the per-monster weights.
                float baseProb = (max + 1f) * 100f;

                probabilities[(int)MonsterStats.MegazoneAtkDmg] = baseProb / (MegazoneAtkDmgLvl + 1);
                probabilities[(int)MonsterStats.MegazoneChargeRate] = baseProb / (MegazoneChargeRateLvl + 1);
                probabilities[(int)MonsterStats.CriticalDmg] = baseProb / (CriticalDmgLvl + 1);
                probabilities[(int)MonsterStats.CriticalChance] = baseProb / (CriticalChanceLvl + 1);
                probabilities[(int)MonsterStats.InteractionBuff] = baseProb / (InteractionBuffLvl + 1);
                probabilities[(int)MonsterStats.GatchaChance] = baseProb / (GatchaChanceLvl + 1);
                probabilities[(int)MonsterStats.ElementMultiplier_Blue] = baseProb / (ElementMultiplierLvls[(int)Data.Element.Blue] + 1);
                probabilities[(int)MonsterStats.ElementMultiplier_Green] = baseProb / (ElementMultiplierLvls[(int)Data.Element.Green] + 1);
                probabilities[(int)MonsterStats.ElementMultiplier_Red] = baseProb / (ElementMultiplierLvls[(int)Data.Element.Red] + 1);
                probabilities[(int)MonsterStats.ElementMultiplier_Yellow] = baseProb / (ElementMultiplierLvls[(int)Data.Element.Yellow] + 1);

                // Scales each weight by the monster's own weight for that stat from its data; a
                // data weight of zero takes that stat out of the draw.
                probabilities[(int)MonsterStats.MegazoneAtkDmg] *= MonsterData.MegazoneDmgWeight;
                probabilities[(int)MonsterStats.MegazoneChargeRate] *= MonsterData.MegazoneChargeWeight;
                probabilities[(int)MonsterStats.CriticalDmg] *= MonsterData.CriticalDmgWeight;
                probabilities[(int)MonsterStats.CriticalChance] *= MonsterData.CriticalChanceWeight;
                probabilities[(int)MonsterStats.InteractionBuff] *= MonsterData.InteractionBuffWeight;
                probabilities[(int)MonsterStats.GatchaChance] *= MonsterData.GatchaChanceWeight;
                probabilities[(int)MonsterStats.ElementMultiplier_Blue] *= MonsterData.ElementBuffWeight(Data.Element.Blue);
                probabilities[(int)MonsterStats.ElementMultiplier_Green] *= MonsterData.ElementBuffWeight(Data.Element.Green);
                probabilities[(int)MonsterStats.ElementMultiplier_Red] *= MonsterData.ElementBuffWeight(Data.Element.Red);
                probabilities[(int)MonsterStats.ElementMultiplier_Yellow] *= MonsterData.ElementBuffWeight(Data.Element.Yellow);

                // A stat whose level equals StatLevelCap gets zero weight, so it cannot be chosen.
                if (MegazoneAtkDmgLvl == ExperienceUtility.StatLevelCap(true))
                    probabilities[(int)MonsterStats.MegazoneAtkDmg] = 0f;
                if (MegazoneChargeRateLvl == ExperienceUtility.StatLevelCap(true))
                    probabilities[(int)MonsterStats.MegazoneChargeRate] = 0f;
                if (CriticalDmgLvl == ExperienceUtility.StatLevelCap(true))
                    probabilities[(int)MonsterStats.CriticalDmg] = 0f;
                if (CriticalChanceLvl == ExperienceUtility.StatLevelCap(true))
                    probabilities[(int)MonsterStats.CriticalChance] = 0f;
                if (InteractionBuffLvl == ExperienceUtility.StatLevelCap(true))
                    probabilities[(int)MonsterStats.InteractionBuff] = 0f;
                if (GatchaChanceLvl == ExperienceUtility.StatLevelCap(true))
                    probabilities[(int)MonsterStats.GatchaChance] = 0f;
                if (ElementMultiplierLvls[(int)Data.Element.Blue] == ExperienceUtility.StatLevelCap(true))
                    probabilities[(int)MonsterStats.ElementMultiplier_Blue] = 0f;
                if (ElementMultiplierLvls[(int)Data.Element.Green] == ExperienceUtility.StatLevelCap(true))
                    probabilities[(int)MonsterStats.ElementMultiplier_Green] = 0f;
                if (ElementMultiplierLvls[(int)Data.Element.Red] == ExperienceUtility.StatLevelCap(true))
                    probabilities[(int)MonsterStats.ElementMultiplier_Red] = 0f;
                if (ElementMultiplierLvls[(int)Data.Element.Yellow] == ExperienceUtility.StatLevelCap(true))
                    probabilities[(int)MonsterStats.ElementMultiplier_Yellow] = 0f;

                // The returned index is a slot in probabilities, and the switch casts it back to
                // MonsterStats.
                int stat = RandomUtility.WeightedRandom(probabilities);

                switch ((MonsterStats)stat)
                {
                    // Each case reads the computed value, increments the level, and reads it
                    // again, so LevelUpData gets the real change in value rather than the change
                    // in level. MegazoneAtkDmg and GatchaChance are ints; the other stats are
                    // floats.
                    case MonsterStats.MegazoneAtkDmg:
                        {
                            int prevValue = this.MegazoneAtkDmg;
                            MegazoneAtkDmgLvl++;

                            lvlUpData.AddStatIncrease(stat, prevValue, this.MegazoneAtkDmg);
                        }
                        break;

                    case MonsterStats.MegazoneChargeRate:
                        {
                            float prevValue = this.MegazoneChargeRate;
                            MegazoneChargeRateLvl++;

                            lvlUpData.AddStatIncrease(stat, prevValue, this.MegazoneChargeRate);

                        }
                        break;

                    case MonsterStats.CriticalDmg:
                        {
                            float prevValue = this.CriticalDmg;
                            CriticalDmgLvl++;

                            lvlUpData.AddStatIncrease(stat, prevValue, this.CriticalDmg);
                        }
                        break;

                    case MonsterStats.CriticalChance:
                        {
                            float prevValue = this.CriticalChance;
                            CriticalChanceLvl++;

                            lvlUpData.AddStatIncrease(stat, prevValue, this.CriticalChance);
                        }
                        break;

                    case MonsterStats.InteractionBuff:
                        {
                            float prevValue = this.InteractionBuff;
                            InteractionBuffLvl++;

                            lvlUpData.AddStatIncrease(stat, prevValue, this.InteractionBuff);
                        }
                        break;

                    case MonsterStats.GatchaChance:
                        {
                            int prevValue = this.GatchaChance;
                            GatchaChanceLvl++;

                            lvlUpData.AddStatIncrease(stat, prevValue, this.GatchaChance);
                        }
                        break;

                    case MonsterStats.ElementMultiplier_Red:
                        {
                            float prevValue = this.ElementMultiplier(Data.Element.Red);
                            ElementMultiplierLvls[(int)Data.Element.Red]++;

                            lvlUpData.AddStatIncrease(stat, prevValue, this.ElementMultiplier(Data.Element.Red));
                        }
                        break;

                    case MonsterStats.ElementMultiplier_Green:
                        {
                            float prevValue = this.ElementMultiplier(Data.Element.Green);
                            ElementMultiplierLvls[(int)Data.Element.Green]++;

                            lvlUpData.AddStatIncrease(stat, prevValue, this.ElementMultiplier(Data.Element.Green));
                        }
                        break;

                    case MonsterStats.ElementMultiplier_Blue:
                        {
                            float prevValue = this.ElementMultiplier(Data.Element.Blue);
                            ElementMultiplierLvls[(int)Data.Element.Blue]++;

                            lvlUpData.AddStatIncrease(stat, prevValue, this.ElementMultiplier(Data.Element.Blue));
                        }
                        break;

                    case MonsterStats.ElementMultiplier_Yellow:
                        {
                            float prevValue = this.ElementMultiplier(Data.Element.Yellow);
                            ElementMultiplierLvls[(int)Data.Element.Yellow]++;

                            lvlUpData.AddStatIncrease(stat, prevValue, this.ElementMultiplier(Data.Element.Yellow));
                        }
                        break;
                    default:
                        break;
                }
            }

            // Saves and reports after every single level. AddExperience's loop therefore saves
            // once per level gained, and milestone levels have already saved inside MilestoneUp.
            Save();
            AnalyticsManager.OnMonsterLevelUp(this);
        }

        /// <summary>
        /// Called from LevelUp after Level has already been incremented, so the Level checks below
        /// see the new level.
        /// </summary>
        public void MilestoneUp(LevelUpData lvlUpData)
        {
            Milestone++;
            // The milestone change is pushed to the player's level and to the public user state
            // before the stats are raised.
            PlayerProfile.Level.Refresh();
            PersistentObjectComponent<MCTPCubedManager>.Instance.PushPublicUserState(null);

            //Increase all stat level
            lvlUpData.MilestoneIncreased = true;
            int statCap = ExperienceUtility.StatLevelCap(true);
            int lvlCap = ExperienceUtility.LevelCap;

            int prevValue = this.MegazoneAtkDmg;
            MegazoneAtkDmgLvl++;
            // Each stat rises by one and is clamped at the cap. Once Level reaches LevelCap, every
            // stat is set straight to the cap instead; for example, with a cap of 20, a stat at 8
            // jumps to 20 at the final milestone.
            if (Level >= lvlCap || MegazoneAtkDmgLvl > statCap)
                MegazoneAtkDmgLvl = statCap;

            lvlUpData.AddStatIncrease((int)MonsterStats.MegazoneAtkDmg, prevValue, this.MegazoneAtkDmg);


            // The same float variable is reused to hold the previous value of each of the
            // remaining stats.
            float prevValueF = this.MegazoneChargeRate;
            MegazoneChargeRateLvl++;
            if (Level >= lvlCap || MegazoneChargeRateLvl > statCap)
                MegazoneChargeRateLvl = statCap;

            lvlUpData.AddStatIncrease((int)MonsterStats.MegazoneChargeRate, prevValueF, this.MegazoneChargeRate);


            prevValueF = this.CriticalDmg;
            CriticalDmgLvl++;
            if (Level >= lvlCap || CriticalDmgLvl > statCap)
                CriticalDmgLvl = statCap;

            lvlUpData.AddStatIncrease((int)MonsterStats.CriticalDmg, prevValueF, this.CriticalDmg);


            prevValueF = this.CriticalChance;
            CriticalChanceLvl++;
            if (Level >= lvlCap || CriticalChanceLvl > statCap)
                CriticalChanceLvl = statCap;

            lvlUpData.AddStatIncrease((int)MonsterStats.CriticalChance, prevValueF, this.CriticalChance);


            prevValueF = this.InteractionBuff;
            InteractionBuffLvl++;
            if (Level >= lvlCap || InteractionBuffLvl > statCap)
                InteractionBuffLvl = statCap;

            lvlUpData.AddStatIncrease((int)MonsterStats.InteractionBuff, prevValueF, this.InteractionBuff);


            prevValueF = this.GatchaChance;
            GatchaChanceLvl++;
            if (Level >= lvlCap || GatchaChanceLvl > statCap)
                GatchaChanceLvl = statCap;

            lvlUpData.AddStatIncrease((int)MonsterStats.GatchaChance, prevValueF, this.GatchaChance);


            prevValueF = this.ElementMultiplier(Data.Element.Blue);
            ElementMultiplierLvls[(int)Data.Element.Blue]++;
            if (Level >= lvlCap || ElementMultiplierLvls[(int)Data.Element.Blue] > statCap)
                ElementMultiplierLvls[(int)Data.Element.Blue] = statCap;

            lvlUpData.AddStatIncrease((int)MonsterStats.ElementMultiplier_Blue, prevValueF, this.ElementMultiplier(Data.Element.Blue));


            prevValueF = this.ElementMultiplier(Data.Element.Green);
            ElementMultiplierLvls[(int)Data.Element.Green]++;
            if (Level >= lvlCap || ElementMultiplierLvls[(int)Data.Element.Green] > statCap)
                ElementMultiplierLvls[(int)Data.Element.Green] = statCap;

            lvlUpData.AddStatIncrease((int)MonsterStats.ElementMultiplier_Green, prevValueF, this.ElementMultiplier(Data.Element.Green));


            prevValueF = this.ElementMultiplier(Data.Element.Red);
            ElementMultiplierLvls[(int)Data.Element.Red]++;
            if (Level >= lvlCap || ElementMultiplierLvls[(int)Data.Element.Red] > statCap)
                ElementMultiplierLvls[(int)Data.Element.Red] = statCap;

            lvlUpData.AddStatIncrease((int)MonsterStats.ElementMultiplier_Red, prevValueF, this.ElementMultiplier(Data.Element.Red));


            prevValueF = this.ElementMultiplier(Data.Element.Yellow);
            ElementMultiplierLvls[(int)Data.Element.Yellow]++;
            if (Level >= lvlCap || ElementMultiplierLvls[(int)Data.Element.Yellow] > statCap)
                ElementMultiplierLvls[(int)Data.Element.Yellow] = statCap;

            lvlUpData.AddStatIncrease((int)MonsterStats.ElementMultiplier_Yellow, prevValueF, this.ElementMultiplier(Data.Element.Yellow));

            // Saves once after all ten stats are raised; LevelUp then saves again.
            Save();
        }

        /// <summary>
        /// Writes to local storage. The keys here must match Load exactly, and they differ from the
        /// short keys used for the private user state.
        /// </summary>
        public override void Save()
        {
            Log.Debug(string.Format("Saving Monster{0}", Index));

            Dictionary<string, Value> dictionary = new Dictionary<string, Value>();

            dictionary["O"] = IsOwned;
            dictionary["Exp"] = Exp;
            dictionary["Lvl"] = Level;
            dictionary["MS"] = Milestone;
            dictionary["MegaD"] = MegazoneAtkDmgLvl;
            dictionary["MegaC"] = MegazoneChargeRateLvl;
            dictionary["CritD"] = CriticalDmgLvl;
            dictionary["CritC"] = CriticalChanceLvl;
            dictionary["InteractB"] = InteractionBuffLvl;
            dictionary["GatchaC"] = GatchaChanceLvl;

            // Formatting an enum value with string.Format gives its name, so the element keys are
            // "EM" followed by the element's name, unlike SaveToPrivateUserState, which uses the
            // number.
            foreach (Data.Element elem in System.Enum.GetValues(typeof(Data.Element)))
            {
                dictionary[string.Format("EM{0}", elem)] = ElementMultiplierLvls[(int)elem];
            }


            // The whole dictionary is stored as one entry, for example "Mon3" for Index 3, and
            // replaces any earlier entry under that key.
            KeyValueStorage.SetDictionary(string.Format("Mon{0}", Index), dictionary);
        }

        /// <summary>
        /// Builds a plain object dictionary with short keys. The element keys use the numeric
        /// value, for example "EM0", so this format cannot be read by Load, and Save's format
        /// cannot be read by LoadFromPrivateUserState.
        /// </summary>
        public override object SaveToPrivateUserState()
        {
            Dictionary<string, object> dictionary = new Dictionary<string, object>();

            dictionary["O"] = IsOwned;
            dictionary["E"] = Exp;
            dictionary["L"] = Level;
            dictionary["M"] = Milestone;
            dictionary["MD"] = MegazoneAtkDmgLvl;
            dictionary["MC"] = MegazoneChargeRateLvl;
            dictionary["CD"] = CriticalDmgLvl;
            dictionary["CC"] = CriticalChanceLvl;
            dictionary["IB"] = InteractionBuffLvl;
            dictionary["GC"] = GatchaChanceLvl;

            foreach (Data.Element elem in System.Enum.GetValues(typeof(Data.Element)))
            {
                dictionary[string.Format("EM{0}", (int)elem)] = ElementMultiplierLvls[(int)elem];
            }

            return dictionary;
        }

        /// <summary>
        /// When no entry exists for "Mon{Index}", the current state is kept, which after
        /// construction is the Reset defaults with IsOwned false.
        /// </summary>
        public override void Load()
        {
            Log.Debug(string.Format("Loading Monster{0}", Index));

            DictionaryValue dictionary;
            if (KeyValueStorage.TryGetKeyValue(string.Format("Mon{0}", Index), out dictionary))
            {
                IsOwned = (bool)dictionary["O"];
                Exp = (int)dictionary["Exp"];
                Level = (int)dictionary["Lvl"];
                Milestone = (int)dictionary["MS"];
                MegazoneAtkDmgLvl = (int)dictionary["MegaD"];
                MegazoneChargeRateLvl = (int)dictionary["MegaC"];
                CriticalDmgLvl = (int)dictionary["CritD"];
                CriticalChanceLvl = (int)dictionary["CritC"];
                InteractionBuffLvl = (int)dictionary["InteractB"];
                GatchaChanceLvl = (int)dictionary["GatchaC"];

                // Element keys are rebuilt from the enum names, the same way Save writes them.
                foreach (Data.Element elem in System.Enum.GetValues(typeof(Data.Element)))
                {
                    ElementMultiplierLvls[(int)elem] = (int)dictionary[string.Format("EM{0}", elem)];
                }
            }
        }

        /// <summary>
        /// If data is null or not a string-to-object dictionary, the current state is left
        /// untouched.
        /// </summary>
        public override void LoadFromPrivateUserState(object data)
        {
            Dictionary<string, object> dictionary = data as Dictionary<string, object>;
            if (dictionary != null)
            {
                IsOwned = (bool)dictionary["O"];

                // Numbers in this state arrive boxed as long, so each one is unboxed as long and
                // then narrowed to int. Unboxing a boxed long straight to int would throw
                // InvalidCastException.
                Exp = (int)((long)dictionary["E"]);
                Level = (int)((long)dictionary["L"]);
                Milestone = (int)((long)dictionary["M"]);
                MegazoneAtkDmgLvl = (int)((long)dictionary["MD"]);
                MegazoneChargeRateLvl = (int)((long)dictionary["MC"]);
                CriticalDmgLvl = (int)((long)dictionary["CD"]);
                CriticalChanceLvl = (int)((long)dictionary["CC"]);
                InteractionBuffLvl = (int)((long)dictionary["IB"]);
                GatchaChanceLvl = (int)((long)dictionary["GC"]);

                foreach (Data.Element elem in System.Enum.GetValues(typeof(Data.Element)))
                {
                    ElementMultiplierLvls[(int)elem] = (int)((long)dictionary[string.Format("EM{0}", (int)elem)]);
                }
            }
        }

        /// <summary>
        /// Does nothing for monsters, so a profile version change leaves this component's stored
        /// data as it is.
        /// </summary>
        public override void UpgradeProfile(int currentVersion, int newVersion)
        {
        }
    }
}
