/*
 * Fills the monster level-up screen from the level data held in TemporaryRewards each time it is
 * enabled. Populate picks one of two layouts: a milestone layout with health, a line for every
 * increased stat and the milestone reward from remote config, or a plain layout with only the
 * first increased stat and a header restyled for it. PopulateStat sets a line's icon and label,
 * and SetAnimatedValue formats and starts each old-to-new value. DoShareLevel hides particles
 * while sharing, and ShowParticles restores them once the share completes.
 */
using UnityEngine;

public class MonsterLevelUpPopulator : MonoBehaviour
{
	[Header("Level")]
	public UILocalise Header;
	public LevelUpStatLine LvlStat;

	[Header("Milestone")]
	public LevelUpStatLine HealthStat;
	public LevelUpStatLine MegazoneAtkDmgStat;
	public LevelUpStatLine MegazoneChanceStat;
	public LevelUpStatLine CriticalDmgStat;
	public LevelUpStatLine CriticalChanceStat;
	public LevelUpStatLine InteractionBuffStat;
	public LevelUpStatLine GatchaChance;
	public LevelUpStatLine BlueElementBuffStat;
	public LevelUpStatLine GreenElementBuffStat;
	public LevelUpStatLine RedElementBuffStat;
	public LevelUpStatLine YellowElementBuffStat;
	public UnityEngine.UI.Text PCReward;
	public StatIconLibrary StatIconLibrary;
	public MonsterGraphicsLibrary MonsterGraphicsLibrary;
	public GameObject[] Particles2Disable4Share;

	private LevelUpStatLine[] m_milestoneStats;

	private void OnEnable()
	{
		Populate(PersistentObjectComponent<TemporaryRewards>.Instance.MonsterLevelData);
	}

	public void Populate(LevelUpData lvlData)
	{
		if(lvlData.MilestoneIncreased)
		{
			HealthStat.StatLine.SetActive(true);
			// Health is shown as a whole number; the old figure comes from the level data and the
			// new one from the profile's active monster, so the profile must already hold the
			// post-level value.
			SetAnimatedValue(HealthStat.PreValue, HealthStat.PostValue, StatIconLibrary.StatOffset.Direct, lvlData.PreviousHealth, Profile.PlayerProfile.Monster.Health);

			// Built once and reused; sized to Count so a StatIndex indexes it directly. Stats
			// with no line assigned here stay null.
			if(m_milestoneStats == null)
			{
				m_milestoneStats = new LevelUpStatLine[(int)Profile.ProfileMonster.MonsterStats.Count];

				m_milestoneStats[(int)Profile.ProfileMonster.MonsterStats.MegazoneAtkDmg] = MegazoneAtkDmgStat;
				m_milestoneStats[(int)Profile.ProfileMonster.MonsterStats.MegazoneChargeRate] = MegazoneChanceStat;
				m_milestoneStats[(int)Profile.ProfileMonster.MonsterStats.CriticalDmg] = CriticalDmgStat;
				m_milestoneStats[(int)Profile.ProfileMonster.MonsterStats.CriticalChance] = CriticalChanceStat;
				m_milestoneStats[(int)Profile.ProfileMonster.MonsterStats.InteractionBuff] = InteractionBuffStat;
				m_milestoneStats[(int)Profile.ProfileMonster.MonsterStats.GatchaChance] = GatchaChance;
				m_milestoneStats[(int)Profile.ProfileMonster.MonsterStats.ElementMultiplier_Red] = RedElementBuffStat;
				m_milestoneStats[(int)Profile.ProfileMonster.MonsterStats.ElementMultiplier_Green] = GreenElementBuffStat;
				m_milestoneStats[(int)Profile.ProfileMonster.MonsterStats.ElementMultiplier_Blue] = BlueElementBuffStat;
				m_milestoneStats[(int)Profile.ProfileMonster.MonsterStats.ElementMultiplier_Yellow] = YellowElementBuffStat;
			}

			foreach(LevelUpData.StatIncrease statInc in lvlData.StatsIncreased)
			{
				// StatIndex must be one of the ten stats mapped above; each line is switched on
				// before it is filled.
				LevelUpStatLine statLine = m_milestoneStats[statInc.StatIndex];
				statLine.StatLine.SetActive(true);
				PopulateStat(statInc, statLine);
			}

			// Grouped with no decimals, so 2500 shows as "2,500" in an English culture.
			PCReward.text = PersistentObjectComponent<RemoteConfigManager>.Instance.ConfigGame.PC_ForMilestone.ToString("N0");
		}
		else if(lvlData.StatsIncreased.Length > 0)
		{
			// Only the first entry is shown; any further increases are ignored in this layout.
			LevelUpData.StatIncrease statInc = lvlData.StatsIncreased[0];
			PopulateStat(statInc, LvlStat);

			if(Header != null)
			{
				UnityEngine.UI.Text text = Header.GetComponent<UnityEngine.UI.Text>();
				// Cleared before the key changes; OnLocalize then writes the stat's header string
				// in the stat's header colour.
				text.text = string.Empty;
				text.color = StatIconLibrary.MonsterStats[statInc.StatIndex].HeaderColor;

				Header.Key = StatIconLibrary.MonsterStats[statInc.StatIndex].HeaderID;
				Header.OnLocalize();
			}
		}
	}

	void PopulateStat(LevelUpData.StatIncrease statIncrease, LevelUpStatLine statLine)
	{
		// Icon and label are optional on a line; a missing one is skipped while the values are
		// still set.
		if( statLine.Icon != null )
		{
			statLine.Icon.sprite = StatIconLibrary.MonsterStats[ statIncrease.StatIndex ].Icon;
			statLine.Icon.color = StatIconLibrary.MonsterStats[ statIncrease.StatIndex ].IconColor;
		}
		if( statLine.Label != null )
		{
			statLine.Label.Key = StatIconLibrary.MonsterStats[ statIncrease.StatIndex ].NameID;
			statLine.Label.OnLocalize();
		}

		SetAnimatedValue(
			statLine.PreValue,
			statLine.PostValue,
			StatIconLibrary.MonsterStats[ statIncrease.StatIndex ].OffsetStat,
			statIncrease.OldValue,
			statIncrease.NewValue
		);
	}

	void SetAnimatedValue(UnityEngine.UI.Text preValue, AnimatedTextValue value, StatIconLibrary.StatOffset offset, float oldValue, float newValue)
	{
		// Without both texts nothing is set up, and the line keeps what it showed before.
		if(preValue == null || value == null)
		{
			return;
		}

		if( offset == StatIconLibrary.StatOffset.PositiveOffset )
		{
			value.DisplayFormat = "{0:+0%;-0%;+0%}";
			value.IntegerOnly = false;
			// Offset stats are multipliers around 1, so 1 is subtracted to show the bonus: 1.15
			// becomes 0.15 and shows "+15%", 0.9 shows "-10%", and exactly 1 uses the third
			// section and shows "+0%". The animation runs over these shifted values.
			oldValue -= 1f;
			newValue -= 1f;

			preValue.text = string.Format( value.DisplayFormat, oldValue );
		}
		else
		{
			value.DisplayFormat = "{0:N0}";
			value.IntegerOnly = true;
			
			// Only this static text is truncated: 1234.7 shows "1,234", while the animation gets
			// the unrounded floats.
			preValue.text = string.Format( value.DisplayFormat, ( int )oldValue );
		}

		value.TargetMin = oldValue;
		value.TargetMax = newValue;
		value.TargetValue = oldValue;
		value.SetInitialValues( oldValue, oldValue, newValue );
		value.SetTargetValues( newValue, oldValue, newValue );
	}

	public void DoShareLevel()
	{
		foreach( GameObject obj in Particles2Disable4Share )
		{
			obj.SetActive(false);
		}

		// ShowParticles removes itself on completion, so each subscription fires once.
		SocialShare.OnShareComplete += ShowParticles;
		SocialShare.ShareLevel();
	}

	void ShowParticles()
	{
		SocialShare.OnShareComplete -= ShowParticles;

		foreach( GameObject obj in Particles2Disable4Share )
		{
			obj.SetActive(true);
		}
	}
}
