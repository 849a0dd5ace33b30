/*
 * Fills a city-stats panel from the player profile and, when a level-up has not yet been shown,
 * sets up its stat gains to be revealed one by one. OnEnable builds a fixed array of seven
 * displays once, subscribes Refresh to alias changes and refreshes straight away. Refresh writes
 * the current values. If TemporaryRewards holds level data, Refresh instead shows the old values,
 * locks the input shield, queues the increases and clears that data. PlayLevelUpAnim then starts a
 * timed chain of PlayStatIncreaseAnim calls that reveal each new value and release the shield
 * after the last one. Stat index -1 means health, and any other index k maps to array slot k+1.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Populates the stat related UI.
/// </summary>
public class CityStatsPopulator : MonoBehaviour
{
	/// <summary>
	/// Pairs a value label with the animator that receives the reset and level-up triggers.
	/// </summary>
	[System.Serializable]
	public struct StatDisplay
	{
		public Text Text;
		public Animator Animator;
	}

	public Text Name;

	public StatDisplay Health;
	public StatDisplay CriticalDamage;
	public StatDisplay CriticalChance;
	
	public StatDisplay BronzeBuff;
	public StatDisplay SilverBuff;
	public StatDisplay GoldBuff;
	public StatDisplay DiamondBuff;

	public CityLevelUpRondel CityRondel;
	public float AnimDelay;

	/// <summary>
	/// Slot 0 is Health and slot k+1 belongs to StatIndex k. The struct values are copied in once,
	/// on first enable, so later reassignments of the public StatDisplay fields do not reach this
	/// array.
	/// </summary>
	private StatDisplay[] m_statDisplays;
	/// <summary>
	/// Created only by Refresh when level-up data is pending, and consumed one entry per
	/// PlayStatIncreaseAnim call.
	/// </summary>
	private Queue<LevelUpData.StatIncrease> m_Animations;

	public AsyncCityBuilder CityBuilder;

	private void OnEnable()
	{
		// The null check builds the array only once, so enabling the component again reuses it.
		if (m_statDisplays == null)
		{
			m_statDisplays = new StatDisplay[7];
			m_statDisplays[0] = Health;
			m_statDisplays[1] = CriticalDamage;
			m_statDisplays[2] = CriticalChance;
			m_statDisplays[3] = BronzeBuff;
			m_statDisplays[4] = SilverBuff;
			m_statDisplays[5] = GoldBuff;
			m_statDisplays[6] = DiamondBuff;
		}

		// Paired with the removal in OnDisable, so the static event only calls this panel while it
		// is enabled.
		UserAlias.OnUserAliasChanged += Refresh;
		RefreshImmediate();
	}

	private void OnDisable()
	{
		UserAlias.OnUserAliasChanged -= Refresh;
	}

	public void Refresh()
	{
		CityBuilder.CreateCity();

		foreach (StatDisplay disp in m_statDisplays)
		{
			// Clears any reset trigger still pending from StopStatIncreaseAnims, so it does not
			// fire on the next animator update.
			disp.Animator.ResetTrigger("hub_stats_reset");
		}

		string alias = Profile.PlayerProfile.PCubed.Alias;
		string unnamed = Data.Database.Instance.GetData<Data.StringTableData>().Translate("ID_UNNAMED_USER");
		Name.text = string.IsNullOrEmpty(alias) ? unnamed : alias;
		// N0 groups thousands with no decimals; for example, 12345 becomes "12,345" under an
		// English culture.
		Health.Text.text = string.Format("{0:N0}", Profile.PlayerProfile.City.Health);
		CriticalDamage.Text.text = OffsetStat(Profile.PlayerProfile.City.CriticalDmg);
		CriticalChance.Text.text = OffsetStat(Profile.PlayerProfile.City.CriticalChance);

		BronzeBuff.Text.text = OffsetStat(Profile.PlayerProfile.City.RarityMultiplier(Data.CardRarity.Bronze));
		SilverBuff.Text.text = OffsetStat(Profile.PlayerProfile.City.RarityMultiplier(Data.CardRarity.Silver));
		GoldBuff.Text.text = OffsetStat(Profile.PlayerProfile.City.RarityMultiplier(Data.CardRarity.Gold));
		DiamondBuff.Text.text = OffsetStat(Profile.PlayerProfile.City.RarityMultiplier(Data.CardRarity.Diamond));

		// Non-null level data marks a level-up whose animation has not been played yet.
		if (PersistentObjectComponent<TemporaryRewards>.Instance.GlobalCityLevelData != null)
		{
			// The shield is enabled before it is locked, because while locked, Enable and Disable
			// calls return without doing anything.
			InputShield.EnableInputShield();
			InputShield.LockInputShield(true);

			List<LevelUpData.StatIncrease> statIncreases = new List<LevelUpData.StatIncrease>();

			/// Add health increase if it increased.
			if (PersistentObjectComponent<TemporaryRewards>.Instance.GlobalCityLevelData.MilestoneIncreased)
			{
				// Health at Level - 1 is the value before the level-up. It is shown first and
				// becomes the entry's old value, with index -1 and the profile's current health as
				// the new value.
				int healthValue = Data.Database.Instance.GetData<PlayerLevelData>().Health(Profile.PlayerProfile.Level.Level - 1);

				Health.Text.text = string.Format("{0:N0}", healthValue);
				statIncreases.Add(new LevelUpData.StatIncrease(-1, healthValue, Profile.PlayerProfile.Level.Health));
			}
			
			/// Add other stat increases.
			foreach(LevelUpData.StatIncrease _increase in PersistentObjectComponent<TemporaryRewards>.Instance.GlobalCityLevelData.StatsIncreased)
			{
				// Shows the pre-level-up value in the matching slot, so the later animation can
				// swap in the new one.
				m_statDisplays[_increase.StatIndex + 1].Text.text = OffsetStat(_increase.OldValue);
				statIncreases.Add(_increase);
			}

			/// Sort increases
			statIncreases.Sort((A, B) => { return (A.StatIndex - B.StatIndex); });

			// The list has just been sorted by StatIndex, so health (-1) plays first. The queue
			// keeps that order for PlayStatIncreaseAnim.
			m_Animations = new Queue<LevelUpData.StatIncrease>();

			foreach (LevelUpData.StatIncrease _increase in statIncreases)
			{
				m_Animations.Enqueue(_increase);
			}

			// The rondel starts from its pre-level-up state, ready for the levelup trigger.
			CityRondel.InitWithPreLevelUp();

			// Clearing the data makes the next Refresh show the latest values without replaying
			// the level-up.
			PersistentObjectComponent<TemporaryRewards>.Instance.ClearGlobalCityLevelData();
		}
		else
		{
			CityRondel.InitWithLatest();
		}
	}

	/// <summary>
	/// Called to start the reveal. After 2.4 seconds it hands over to the stat chain, or, if
	/// nothing was queued, releases the shield at once. The Invoke calls use the method name as a
	/// string, so renaming PlayStatIncreaseAnim would stop the chain without a compile error.
	/// </summary>
	public void PlayLevelUpAnim()
	{
		CityRondel.RondelAnimator.SetTrigger("levelup");

		PersistentObjectComponent<AudioManager>.Instance.PlaySFX("GlobalAudio:SFX/UI/Levelup/Level Up");

		if(m_Animations.Count > 0)
		{
			Invoke("PlayStatIncreaseAnim", 2.4f);
		}
		else
		{
			InputShield.LockInputShield(false);
			InputShield.DisableInputShield();
		}
	}

	public void PlayStatIncreaseAnim()
	{
		LevelUpData.StatIncrease increase = m_Animations.Dequeue();

		if (increase.StatIndex < 0)
		{
			// This is the same profile health that Refresh stored as the health entry's new value.
			Health.Text.text = string.Format("{0:N0}", Profile.PlayerProfile.Level.Health);
		}
		else
		{
			m_statDisplays[increase.StatIndex + 1].Text.text = OffsetStat(increase.NewValue);
		}

		PersistentObjectComponent<AudioManager>.Instance.PlaySFX("GlobalAudio:SFX/UI/Levelup/Stat Gain");
		// Index -1 maps to slot 0, so the same line also animates the Health display.
		m_statDisplays[increase.StatIndex + 1].Animator.SetTrigger("hub_stats_levelup");

		if (m_Animations.Count > 0)
		{
			// Each following entry plays AnimDelay seconds after the previous one.
			Invoke("PlayStatIncreaseAnim", AnimDelay);
		}
		else
		{
			// The shield is unlocked before it is disabled, since DisableInputShield returns early
			// while the lock is on.
			InputShield.LockInputShield(false);
			InputShield.DisableInputShield();
		}
	}
	
	/// <summary>
	/// Sets the reset trigger on every display; Refresh clears that trigger again.
	/// </summary>
	public void StopStatIncreaseAnims()
	{
		foreach (StatDisplay disp in m_statDisplays)
		{
			disp.Animator.SetTrigger("hub_stats_reset");
		}
	}

	/// <summary>
	/// Offsets the stat by -1, and formats it as a percent.
	/// </summary>
	/// <param name="stat"> The stat to do the offset on. </param>
	/// <returns> The formatted stat. </returns>
	private string OffsetStat(float stat)
	{
		// Turns a multiplier into a signed percentage. For example, 1.25 gives 0.25 and shows as
		// "+25%", 0.9 shows as "-10%", and 1.0 falls into the zero section and shows as "+0%".
		return string.Format("{0:+0%;-0%;+0%}", (stat - 1.0f));
	}

	/// <summary>
	/// Refreshes the UI so that it is already fully expanded.
	/// </summary>
	public void RefreshImmediate()
	{
		// Currently identical to Refresh.
		Refresh();
	}

	/// <summary>
	/// Clears all stat info.
	/// </summary>
	public void Clear()
	{
		// Blanks only the stat values; Name keeps its text.
		Health.Text.text = string.Empty;
		CriticalDamage.Text.text = string.Empty;
		CriticalChance.Text.text = string.Empty;

		BronzeBuff.Text.text = string.Empty;
		SilverBuff.Text.text = string.Empty;
		GoldBuff.Text.text = string.Empty;
		DiamondBuff.Text.text = string.Empty;
	}
}
