/*
 * Asset holding stat display data: a Health entry plus the monster and city stat libraries. It
 * also defines the StatOffset mode those libraries use to choose between direct and signed
 * percentage display.
 */
using UnityEngine;

public class StatIconLibrary : ScriptableObject
{
	public enum StatOffset
	{
		Direct,
		PositiveOffset
	};

	[System.Serializable]
	public class StatEntry
	{
		public Sprite Icon;
		public Color IconColor = Color.white;
		public Color BackingColor = new Color(1.0f, 1.0f, 1.0f, 0.25f);
		[Tooltip("String table ID for stat name")]
		public string NameID;
	}
	
	public StatEntry Health;
    public MonsterStatsLibrary MonsterStats;
    public CityStatsLibrary CityStats;
}
