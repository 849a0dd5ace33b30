/*
 * Derives the player level from milestones earned by the city and by each monster, and answers
 * health and monster-unlock questions from the player level table; nothing is stored, so the level
 * stays 1 until Refresh runs.
 */
using MelriLor.Core.Storage;
using Data;

namespace Profile
{
    public class ProfileLevel : ProfileComponent
    {
		PlayerLevelData m_data;

		public ProfileLevel()
		{
            m_data = Database.Instance.GetData<PlayerLevelData>();
            Level = 1;
		}

        public int Level
        {
            get;
            private set;
        }

        public int Health
        {
            get { return m_data.Health(Level); }
        }

        public bool IsNextMonsterAvailable
        {
            get
            {
                // A negative unlock level means no further monster can be unlocked.
                int unlockLevel = m_data.MonsterUnlockLevel(PlayerProfile.NumOwnedMonsters);
                return unlockLevel >= 0 && Level >= unlockLevel;
            }
        }

        public int NextMonsterUnlockRequirement
        {
            get
            {
                int unlockLevel = m_data.MonsterUnlockLevel(PlayerProfile.NumOwnedMonsters);
                if (unlockLevel < 0)
                    return 0;

                // Reports the health at the unlock level, or 0 when there is none.
                return m_data.Health(unlockLevel);
            }
        }

        public void Refresh()
        {
            // Integer division counts completed milestones. With 10 levels per milestone, city
            // level 25 and monsters at 12 and 31 give 2 + 1 + 3, plus 1, so Level 7.
            Level = PlayerProfile.City.Level / ExperienceUtility.LevelsPerMilestone;
            for (int i = 0; i < PlayerProfile.MonsterArray.Length; i++)
            {
                Level += PlayerProfile.MonsterArray[i].Level / ExperienceUtility.LevelsPerMilestone;
            }
            Level++;
        }

        /// <summary>
        /// Empty because the level is recomputed rather than saved.
        /// </summary>
        public override void Load()
        {}

        public override void Save()
        {}

        public override void LoadFromPrivateUserState(object data)
        {}

        public override void UpgradeProfile(int currentVersion, int newVersion)
        {}

        public override object SaveToPrivateUserState()
        {
            return null;
        }
    }
}
