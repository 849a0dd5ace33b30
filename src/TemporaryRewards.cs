/*
 * Persistent store of battle reward data. It holds per-battle counters for turns, perfect
 * interactions and megazones, plus the latest monster and city level-up records. ClearRewards
 * resets only those; the Global level-up records keep merging each new level-up until their own
 * Clear methods are called.
 */
using UnityEngine;

public class TemporaryRewards : PersistentObjectComponent<TemporaryRewards>
{
	private LevelUpData m_monsterLevelData;
	private LevelUpData m_cityLevelUpData;
	
	public int BattleTurnCount { get; private set; }
	
	public int BattlePerfectInteractions { get; private set; }
	
	public int BattleMegazonesUsed { get; private set; }
	
	public LevelUpData MonsterLevelData	{ get { return m_monsterLevelData; } }
	
	public LevelUpData CityLevelData 	{ get { return m_cityLevelUpData; } }
	
	public LevelUpData GlobalMonsterLevelData { get; private set; }
	
	public LevelUpData GlobalCityLevelData { get; private set; }
	
	public int LastCityXP;
	public bool LastCityXPBoosted;
	
	void Awake()
	{
		GlobalMonsterLevelData = null;
		GlobalCityLevelData = null;
	}
	
	void Start()
	{
		// Seeds LastCityXP with the profile city's experience at startup.
		LastCityXP = Profile.PlayerProfile.City.Exp;
	}
	
	public void ClearGlobalMonsterLevelData()
	{
		GlobalMonsterLevelData = null;
	}
	
	public void ClearGlobalCityLevelData()
	{
		GlobalCityLevelData = null;
	}
	
	public void ClearRewards()
	{
		// Turn counting starts at 1, so the first turn reads 1 before any NextBattleTurn call.
		BattleTurnCount = 1;
		BattlePerfectInteractions = 0;
		BattleMegazonesUsed = 0;
		
		m_monsterLevelData = null;
		m_cityLevelUpData = null;
	}
	
	public void NextBattleTurn()
	{
		BattleTurnCount++;
	}
	
	public void AddPerfectInteraction()
	{
		BattlePerfectInteractions++;
	}
	
	public void UsedMegazone()
	{
		BattleMegazonesUsed++;
	}
	
	public void MonsterLeveledUp( LevelUpData levelUpData )
	{
		// A null argument still replaces, and so clears, the per-battle record, but leaves the
		// global record unchanged.
		m_monsterLevelData = levelUpData;
		
		if (levelUpData == null)
		{
			return;
		}
		
		if (GlobalMonsterLevelData == null)
		{
			// The first record becomes the global one itself, so later merges change that same
			// LevelUpData instance.
			GlobalMonsterLevelData = levelUpData;
		}
		else
		{
			GlobalMonsterLevelData.AddStatIncreases(levelUpData.StatsIncreased);
			GlobalMonsterLevelData.MilestoneIncreased |= levelUpData.MilestoneIncreased;
			// Minimums keep the earliest starting point: merging a level-up from level 4 into one
			// from level 3 keeps PreviousLevel at 3.
			GlobalMonsterLevelData.PreviousHealth = Mathf.Min(GlobalMonsterLevelData.PreviousHealth, levelUpData.PreviousHealth);
			GlobalMonsterLevelData.PreviousExp = Mathf.Min(GlobalMonsterLevelData.PreviousExp, levelUpData.PreviousExp);
			GlobalMonsterLevelData.PreviousLevel = Mathf.Min(GlobalMonsterLevelData.PreviousLevel, levelUpData.PreviousLevel);
		}
	}
	
	public void CityLeveledUp( LevelUpData levelUpData )
	{
		m_cityLevelUpData = levelUpData;

		if (levelUpData == null)
		{
			return;
		}
		
		if (GlobalCityLevelData == null)
		{
			GlobalCityLevelData = levelUpData;
		}
		else
		{
			// Unlike the monster merge, previous experience, level and health are not merged here,
			// so the first record's values stay.
			GlobalCityLevelData.AddStatIncreases(levelUpData.StatsIncreased);
			GlobalCityLevelData.MilestoneIncreased |= levelUpData.MilestoneIncreased;
		}
		
	}
}
