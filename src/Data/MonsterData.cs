/*
 * Loads monster definitions from a tab-separated resource into a list in which each monster's ID
 * must equal its row index. Monster.Create reads a long fixed sequence of columns: growth values
 * for several stats, three element-buff values for every element except Blue, and two stat-boost
 * names. It then derives the elemental stat boost from the monster's element. The per-level
 * methods turn the initial and increase values into stats for a given level.
 */
using System;
using System.Text;

namespace Data
{
    public class MonsterData : TypedDatabaseContainer<Monster>
    {
        public MonsterData()
        {
            TextResource = "Data/Monsters";
        }

        public override void Load()
        {
            // The list is cleared first so that reloading replaces entries rather than appending.
            // An out-of-sequence ID throws only after that monster has been added.
            Data.Clear();
            UnityEngine.TextAsset ttf = UnityEngine.Resources.Load(TextResource) as UnityEngine.TextAsset;
            TSVFileReader reader = new TSVFileReader(ttf.text, true);
            for (int i = 0; i < reader.NumRows; ++i)
            {
                Monster monster = Monster.Create(reader);
                Data.Add(monster);
                if (monster.MonsterID != i)
                {
                    throw new ArgumentException("Invalid Monster ID at index "+i+". This ID should be contiguous and start at 0");
                }
            }
        }
    }

    public class Monster
    {  
        public Monster() { }

        public int MonsterID { get; private set; }
        public string Name { get; private set; }
        public Element Element { get; private set; }
        public float MegazoneDmgInitial { get; private set; }
        public float MegazoneDmgIncrease { get; private set; }
        public float MegazoneDmgWeight { get; private set; }
        public float MegazoneChargeInitial { get; private set; }
        public float MegazoneChargeIncrease { get; private set; }
        public float MegazoneChargeWeight { get; private set; }
        public float CriticalDmgInitial { get; private set; }
        public float CriticalDmgIncrease { get; private set; }
        public float CriticalDmgWeight { get; private set; }
        public float CriticalChanceInitial { get; private set; }
        public float CriticalChanceIncrease { get; private set; }
        public float CriticalChanceWeight { get; private set; }
        public float InteractionBuffInitial { get; private set; }
        public float InteractionBuffIncrease { get; private set; }
        public float InteractionBuffWeight { get; private set; }
        public float GatchaChanceInitial { get; private set; }
        public float GatchaChanceIncrease { get; private set; }
        public float GatchaChanceWeight { get; private set; }
        /// <summary>
        /// These read the per-element arrays that Create fills, indexed by the element's int value.
        /// </summary>
        public float ElementBuffInitial(Element e) { return m_elementBuffsInitial[(int)e]; }
        public float ElementBuffIncrease(Element e) { return m_elementBuffsIncrease[(int)e]; }
        public float ElementBuffWeight(Element e) { return m_elementBuffsWeight[(int)e]; }

        public Profile.ProfileMonster.MonsterStats ElementalStatBoost { get; private set; }
        public Profile.ProfileMonster.MonsterStats PrimaryStatBoost { get; private set; }
        public Profile.ProfileMonster.MonsterStats SecondaryStatBoost { get; private set; }

        public static Monster Create(TSVFileReader reader)
        {
            Monster monster = new Monster();

            monster.MonsterID = reader.GetInt();
            monster.Name = reader.GetString();
            monster.Element = reader.GetEnum<Element>();
            monster.MegazoneDmgInitial = reader.GetFloat();
            monster.MegazoneDmgIncrease = reader.GetFloat();
            monster.MegazoneDmgWeight = reader.GetFloat();
            monster.MegazoneChargeInitial = reader.GetFloat();
            monster.MegazoneChargeIncrease = reader.GetFloat();
            monster.MegazoneChargeWeight = reader.GetFloat();
            monster.CriticalDmgInitial = reader.GetFloat();
            monster.CriticalDmgIncrease = reader.GetFloat();
            monster.CriticalDmgWeight = reader.GetFloat();
            monster.CriticalChanceInitial = reader.GetFloat();
            monster.CriticalChanceIncrease = reader.GetFloat();
            monster.CriticalChanceWeight = reader.GetFloat();
            monster.InteractionBuffInitial = reader.GetFloat();
            monster.InteractionBuffIncrease = reader.GetFloat();
            monster.InteractionBuffWeight = reader.GetFloat();
            monster.GatchaChanceInitial = reader.GetFloat();
            monster.GatchaChanceIncrease = reader.GetFloat();
            monster.GatchaChanceWeight = reader.GetFloat();

            // Element columns follow the order Enum.GetValues returns, which is ascending
            // underlying value. Blue's three columns are absent from the file.
            foreach (Element attacker in Enum.GetValues(typeof(Element)))
            {
                // Blue element has no special element buffs so the generated multiplier will be 1
                if (attacker == Element.Blue)
                {
                    monster.m_elementBuffsInitial[(int)attacker] = 1;
                    monster.m_elementBuffsIncrease[(int)attacker] = 0;
                    monster.m_elementBuffsWeight[(int)attacker] = 0;
                    continue;
                }

                monster.m_elementBuffsInitial[(int)attacker] = reader.GetFloat();
                monster.m_elementBuffsIncrease[(int)attacker] = reader.GetFloat();
                monster.m_elementBuffsWeight[(int)attacker] = reader.GetFloat();
            }

            // Both boosts are stat names parsed with Enum.Parse, so an unknown name throws.
            monster.PrimaryStatBoost = reader.GetEnum<Profile.ProfileMonster.MonsterStats>();
            monster.SecondaryStatBoost = reader.GetEnum<Profile.ProfileMonster.MonsterStats>();

            // The elemental boost is not a column but follows from Element. Any element other than
            // Blue, Green or Red gets the Yellow multiplier.
            switch( monster.Element )
            {
                case Element.Blue:
                    monster.ElementalStatBoost = Profile.ProfileMonster.MonsterStats.ElementMultiplier_Blue;
                    break;
                case Element.Green:
                    monster.ElementalStatBoost = Profile.ProfileMonster.MonsterStats.ElementMultiplier_Green;
                    break;
                case Element.Red:
                    monster.ElementalStatBoost = Profile.ProfileMonster.MonsterStats.ElementMultiplier_Red;
                    break;
                default:
                    monster.ElementalStatBoost = Profile.ProfileMonster.MonsterStats.ElementMultiplier_Yellow;
                    break;
            }

            return monster;
        }

        /// <summary>
        /// Grows linearly with level and is truncated toward zero by the int cast. For example,
        /// initial 100, increase 12.5 and level 3 give 137.5, returned as 137.
        /// </summary>
        public int MegazoneDmg( int level ) { return (int)(MegazoneDmgInitial + level * MegazoneDmgIncrease); }
        /// <summary>
        /// These grow linearly and stay float. For example, initial 0.1, increase 0.02 and level 5
        /// give 0.2.
        /// </summary>
        public float MegazoneCharge( int level) { return MegazoneChargeInitial + level * MegazoneChargeIncrease; }
        public float CriticalDmg(int level) { return CriticalDmgInitial + level * CriticalDmgIncrease; }
        public float CriticalChance(int level) { return CriticalChanceInitial + level * CriticalChanceIncrease; }
        public float InteractionBuff(int level) { return InteractionBuffInitial + level * InteractionBuffIncrease; }
        /// <summary>
        /// Truncated like MegazoneDmg. For example, initial 2, increase 0.3 and level 3 give 2.9,
        /// returned as 2.
        /// </summary>
        public int GatchaChance(int level) { return (int)(GatchaChanceInitial + level * GatchaChanceIncrease); }
        /// <summary>
        /// Grows by power rather than linearly. For example, initial 1.2, increase 0.5 and level 4
        /// give 1.2 * 4^0.5 = 2.4. Level 0 gives 0 whenever the exponent is positive.
        /// </summary>
        public float ElementalMultiplier(Element e, int level) { return ElementBuffInitial(e) * UnityEngine.Mathf.Pow(level, ElementBuffIncrease(e)); }

        /// <summary>
        /// Each array is sized to the number of Element values. Indexing by (int) element assumes
        /// those values run from 0 upward without gaps.
        /// </summary>
        private float[] m_elementBuffsInitial = new float[System.Enum.GetValues(typeof(Element)).Length];
        private float[] m_elementBuffsIncrease = new float[System.Enum.GetValues(typeof(Element)).Length];
        private float[] m_elementBuffsWeight = new float[System.Enum.GetValues(typeof(Element)).Length];
    }
}
