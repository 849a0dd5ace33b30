using System;
using System.Collections.Generic;
using UnityEngine;

namespace Data
{
    /// <summary>
    /// Simple database object. This stores our data, provides easy access to it and serializes it.
    /// </summary>
    public class Database
    {
        private static Database m_instance = null;
        public static Database Instance
        {
            get
            {
                // Lazy and not thread-safe; the first access loads every container on the calling
                // thread.
                if (m_instance == null)
                {
                    m_instance = new Database();
                    m_instance.Load();
                }
                return m_instance;
            }
        }

        #region Properties
        private Dictionary<Type, DatabaseContainer> DataContainers
        { get; set; }

        /// <summary>
        /// Fixed names shared by the game, such as the audio bank names.
        /// </summary>
        public readonly ConstantNames Constants = new ConstantNames();
        #endregion /Properties

        /// <summary>
        /// Fixed names shared by the game.
        /// </summary>
        public class ConstantNames
        {
            /// <summary>
            /// Names of the audio banks.
            /// </summary>
            public class AudioPoolNames
            {
                /// <summary>The bank of the menus' sounds.</summary>
                public readonly string UIAudio = "UIAudio";
            }

            /// <summary>Names of the audio banks.</summary>
            public readonly AudioPoolNames AudioPool = new AudioPoolNames();
        }

        private Database()
        {
            DataContainers = new Dictionary<Type, DatabaseContainer>();

            DataContainers.Add(typeof(AttackCardData), new AttackCardData());
            DataContainers.Add(typeof(DefenseCardData), new DefenseCardData());
            DataContainers.Add(typeof(ElementalData), new ElementalData());
            DataContainers.Add(typeof(MonsterData), new MonsterData());
            DataContainers.Add(typeof(StringTableData), new StringTableData());
            DataContainers.Add(typeof(CityLevelData), new CityLevelData());
            DataContainers.Add(typeof(PlaySkillData), new PlaySkillData());
            DataContainers.Add(typeof(HandSkillData), new HandSkillData());
            DataContainers.Add(typeof(GachaChanceData), new GachaChanceData());
            DataContainers.Add(typeof(CreditsData), new CreditsData());
            DataContainers.Add(typeof(PlayerLevelData), new PlayerLevelData());
        }

        /// <summary>
        /// Every container loads before any initialises, so Initialise may read other containers'
        /// data.
        /// </summary>
        public void Load()
        {
            foreach (var container in DataContainers.Values)
            {
                container.Load();
            }

            // Initialise once all have been loaded
            foreach (var container in DataContainers.Values)
            {
                container.Initialise();
            }
        }

        public T GetData<T>() where T : DatabaseContainer
        {
            // Unregistered types give null, so callers such as GameCity fail on first use rather
            // than here.
            if (DataContainers.ContainsKey(typeof(T)))
                return (T)DataContainers[typeof(T)];

            return null;
        }
    }
}
