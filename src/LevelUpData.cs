/*
 * Records a level-up: the experience, level and health before it, whether a milestone increased,
 * and a list of stat changes keyed by stat index. Changes with the same index merge, so several
 * level-ups can be folded into one record.
 */
using System.Collections.Generic;

public class LevelUpData
{
	public LevelUpData( int previousExp, int previousLevel, int previousHealth )
	{
		PreviousExp = previousExp;
		PreviousLevel = previousLevel;
		PreviousHealth = previousHealth;
		
		m_statsIncreased = new List<StatIncrease>();
	}
	
	public class StatIncrease
	{
		public StatIncrease( int stat, float oldValue, float newValue )
		{
			m_stat = stat;
			OldValue = oldValue;
			NewValue = newValue;
		}
		
		/// <summary>
		/// The same int is read either as a monster stat or as a city stat; the caller picks the
		/// view that fits the record.
		/// </summary>
		public Profile.ProfileMonster.MonsterStats MonsterStat	{ get { return (Profile.ProfileMonster.MonsterStats)m_stat; } }
		
		public Profile.ProfileCity.CityStats CityStat			{ get { return (Profile.ProfileCity.CityStats)m_stat; } }
		
		public int StatIndex									{ get { return m_stat; } }
		
		private int m_stat;
		
		public float OldValue;
		public float NewValue;
	}
	
	public StatIncrease[] StatsIncreased
	{
		// ToArray builds a new array on each call, so adding to or replacing entries in the result
		// leaves the stored list unchanged.
		get { return m_statsIncreased.ToArray(); }
	}
	
	public bool MilestoneIncreased { get; set; }
	
	public int PreviousExp;
	public int PreviousLevel;
	public int PreviousHealth;
	
	private List<StatIncrease> m_statsIncreased;
	
	public void AddStatIncrease( int stat, float oldValue, float newValue )
	{
		// Merging keeps the first OldValue and takes the latest NewValue: adding (2, 10, 12) and
		// then (2, 12, 15) leaves one entry for stat 2, going from 10 to 15.
		StatIncrease incrStat = m_statsIncreased.Find(t => t.StatIndex == stat);
		
		if (incrStat == null)
		{
			m_statsIncreased.Add(new StatIncrease(stat, oldValue, newValue));
		}
		else
		{
			incrStat.NewValue = newValue;
		}
	}
	public void AddStatIncreases( StatIncrease[] statsIncreases )
	{
		foreach (StatIncrease stat in statsIncreases)
		{
			AddStatIncrease(stat.StatIndex, stat.OldValue, stat.NewValue);
		}
	}
}
