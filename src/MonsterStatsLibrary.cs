/*
 * Serializable lookup from each monster stat enum value to its display entry. An entry holds an
 * icon, icon, backing and header colours, string IDs for the stat name, the bio text around the
 * icon and the level-up header, plus the offset display mode. The integer indexer casts to the
 * enum and reuses the enum indexer's switch.
 */
using UnityEngine;

[System.Serializable]
public class MonsterStatsLibrary
{
    [System.Serializable]
	public class StatEntry
	{
		public Sprite Icon;
		public Color IconColor = Color.white;
		/// <summary>
		/// Default backing and header tints are white at 25% alpha, a faint overlay until they are
		/// set in the inspector.
		/// </summary>
		public Color BackingColor = new Color(1.0f, 1.0f, 1.0f, 0.25f);
        public Color HeaderColor = new Color(1.0f, 1.0f, 1.0f, 0.25f);
		[Tooltip("String table ID for stat name")]
		public string NameID;
        [Tooltip("Offset means display value as a +/- %")]
        public StatIconLibrary.StatOffset OffsetStat;

        [Tooltip("String table ID for bio text before icon")]
        public string BioPrefixID;
        [Tooltip("String table ID for bio text after icon")]
        public string BioPostfixID;

        [Tooltip("String table ID for level up header")]
        public string HeaderID;
	};
	
	public StatEntry MegazoneBase;
	public StatEntry MegazoneCharge;
    public StatEntry CriticalBase;
    public StatEntry CriticalChance;
    public StatEntry InteractionBuff;
    public StatEntry GatchaIncrease;
    public StatEntry RedElementBuff;
    public StatEntry BlueElementBuff;
    public StatEntry GreenElementBuff;
    public StatEntry YellowElementBuff;

    public StatEntry this[int i]
    {
        get
        {
            // There is no range check, so any int that matches no listed enum value, for example
            // -1, reaches the default branch and returns MegazoneBase.
            return this[(Profile.ProfileMonster.MonsterStats)i];
        }
    }

    public StatEntry this[Profile.ProfileMonster.MonsterStats index]
    {
        get
        {
            switch (index)
            {
                default:
                case Profile.ProfileMonster.MonsterStats.MegazoneAtkDmg:
                    return MegazoneBase;
                case Profile.ProfileMonster.MonsterStats.MegazoneChargeRate:
                    return MegazoneCharge;
                case Profile.ProfileMonster.MonsterStats.CriticalDmg:
                    return CriticalBase;
                case Profile.ProfileMonster.MonsterStats.CriticalChance:
                    return CriticalChance;
                case Profile.ProfileMonster.MonsterStats.InteractionBuff:
                    return InteractionBuff;
                case Profile.ProfileMonster.MonsterStats.GatchaChance:
                    return GatchaIncrease;
                // The element cases appear in a different order than the fields are declared, but
                // mapping is by name, so the order of either does not matter.
                case Profile.ProfileMonster.MonsterStats.ElementMultiplier_Blue:
                    return BlueElementBuff;
                case Profile.ProfileMonster.MonsterStats.ElementMultiplier_Green:
                    return GreenElementBuff;
                case Profile.ProfileMonster.MonsterStats.ElementMultiplier_Red:
                    return RedElementBuff;
                case Profile.ProfileMonster.MonsterStats.ElementMultiplier_Yellow:
                    return YellowElementBuff;
            }
        }
    }
}
