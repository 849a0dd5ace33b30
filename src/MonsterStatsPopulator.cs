/*
 * Drives the monster hub screen: the selected monster's model, loaded asynchronously, its name,
 * its experience ring and one of three panels. Owned monsters show stats or, when the bio toggle
 * is on, a bio; unowned ones show a locked panel with a buy option. SetToCurrentMonster on enable
 * and SetMonster from the selector buttons both end in Refresh, which sets every panel and button.
 * m_previousMonster links Refresh and PlayMonsterSFX, the load-finished handler, so the same model
 * is not reloaded or re-announced. The stats panel also plays the pending level-up highlights once
 * and then clears them.
 */
using UnityEngine;
using System.Collections.Generic;

public class MonsterStatsPopulator : MonoBehaviour
{
	public Profile.ProfileMonster CurrentMonster;
	public MonsterLevelUpRondel LevelUpRondel;

	[Header("Header")]
	public UnityEngine.UI.Text Name;
	public ButtonSelectMonster[] MonsterButtons;
	public GameObject DeckButton;
	public ResourceAsyncLoader MonsterDisplay;
	public GameObject Loading;

	[Header("Next Button")]
	public GameObject NextButton;
	public GameObject DisabledNextButton;

	[Header("Stats Panel")]
	public GameObject StatsPanel;
	public UnityEngine.UI.Text Health;
	public UnityEngine.UI.Text Megazone;
	public UnityEngine.UI.Text Critical;
	public UnityEngine.UI.Text InteractionBuff;
	public UnityEngine.UI.Text GachaChance;
	public UnityEngine.UI.Text BlueBuff;
	public UnityEngine.UI.Text GreenBuff;
	public UnityEngine.UI.Text RedBuff;
	public UnityEngine.UI.Text YellowBuff;
	public GameObject FeedButton;
	public GameObject BioButton;
	public Animator[] StatDisplays;

	[Header("Bio Panel")]
	public GameObject BioPanel;
	public UnityEngine.UI.Text BioText;
	public GameObject StatsButton;

	[Header("Locked Panel")]
	public GameObject LockedPanel;
	public UnityEngine.UI.Text LockedText;
	public UnityEngine.UI.Image ElementBuffIcon;
	public UnityEngine.UI.Image ElementBuffBacking;

	public UnityEngine.UI.Text PrimaryBuffPrefix;
	public UnityEngine.UI.Text PrimaryBuffPostfix;
	public UnityEngine.UI.Image PrimaryBuffIcon;
	public UnityEngine.UI.Image PrimaryBuffBacking;

	public UnityEngine.UI.Text SecondaryBuffPrefix;
	public UnityEngine.UI.Text SecondaryBuffPostfix;
	public UnityEngine.UI.Image SecondaryBuffIcon;
	public UnityEngine.UI.Image SecondaryBuffBacking;
	public ButtonBuyMonster LockedButton;
	public GameObject BuyMonsterButton;

	[Header("Library")]
	public MonsterGraphicsLibrary MonsterGraphicsLibrary;
	public StatIconLibrary StatIconLibrary;

	private bool m_showingBio = false;
	/// <summary>
	/// Monster ID of the last model that finished loading, -1 before any.
	/// </summary>
	private int m_previousMonster = -1;

	void OnEnable()
	{
		// Subscribed before SetToCurrentMonster so the load its refresh starts reports back here.
		MonsterDisplay.OnObjectReplaced += PlayMonsterSFX;
		SetToCurrentMonster();
	}

	void OnDisable()
	{
		MonsterDisplay.OnObjectReplaced -= PlayMonsterSFX;
	}

	/// <summary>
	/// Prefers the profile's active monster; keeps the current one if there is none, and uses
	/// Boathead only if nothing is selected at all.
	/// </summary>
	public void SetToCurrentMonster()
	{
		if (Profile.PlayerProfile.Monster != null)
		{
			CurrentMonster = Profile.PlayerProfile.Monster;
		}
		else if (CurrentMonster == null)
		{
			CurrentMonster = Profile.PlayerProfile.MonsterArray[(int)Data.MonsterID.Boathead];
		}

		RefreshImmediate();
	}

	public void SetMonster(int index)
	{
		// An out-of-range index leaves no monster, and Refresh then clears the screen.
		CurrentMonster = null;
		if( index >= 0 && index < Profile.PlayerProfile.MonsterArray.Length )
		{
			CurrentMonster = Profile.PlayerProfile.MonsterArray[ index ];
		}
		// Only owned monsters become the profile's current monster; a locked one is shown without
		// changing the selection.
		if (CurrentMonster != null && CurrentMonster.IsOwned)
		{
			Profile.PlayerProfile.CurrentMonsterIndex = CurrentMonster.Index;
		}

		RefreshImmediate();
	}

	public void ShowBio(bool show)
	{
		m_showingBio = show;
		Refresh();
	}

	public void BuyMonster()
	{
		if (!CurrentMonster.IsOwned)
		{
			int MonsterCost = (int)PersistentObjectComponent<RemoteConfigManager>.Instance.ConfigGame.Monster_SecondMonsterCost;

			int numMonstersOwned = Profile.PlayerProfile.NumOwnedMonsters;
			// The first monster is free: with none owned the short-circuit skips Spend and takes
			// no tokens; otherwise Spend decides the purchase.
			if (numMonstersOwned == 0 || Profile.PlayerProfile.Tokens.Spend(MonsterCost))
			{
				CurrentMonster.Unlock();

				Profile.PlayerProfile.CurrentMonsterIndex = CurrentMonster.MonsterID;
				// Saved straight away so the unlock and new selection persist.
				Profile.PlayerProfile.Save();
				PersistentObjectComponent<AudioManager>.Instance.PlaySFX("MenuAudio:SFX/UI/General/Monster Unlock");

				// if the locked button is displayed then show that the monster has been unlocked
				if (LockedButton.gameObject.activeSelf)
				{
					LockedButton.OnUnlockSuccess();
				}

				Refresh();
			}
			else
			{
				// you do not have tokens to buy this monster
				// show the refuse message
				if (LockedButton.gameObject.activeSelf)
				{
					LockedButton.OnUnlockFailed();
				}
			}
		}
	}

	private void PlayMonsterSFX(ResourceAsyncLoader loader, GameObject monster)
	{
		// The load has finished, so the spinner goes even when the result is null.
		Loading.SetActive(false);

		// Plays only when a model arrived for a monster different from the last one loaded, and
		// records it so reloading the same monster stays silent.
		if(CurrentMonster.MonsterID != m_previousMonster && monster != null)
		{
			m_previousMonster = CurrentMonster.MonsterID;

			PersistentObjectComponent<AudioManager>.Instance.PlaySFX(string.Format("MenuAudio:SFX/UI/MonsterSelect/Monster {0}", CurrentMonster.MonsterID));
		}
	}

	public void Refresh()
	{
		if(CurrentMonster == null)
		{
			Clear();
			return;
		}

		// The path is set every time, but loading only starts below when there is no model yet or
		// the monster changed.
		MonsterDisplay.ResourcePath = MonsterGraphicsLibrary[CurrentMonster.MonsterID].UIPrefab;
	
		if(MonsterDisplay.transform.childCount  > 0)
		{
			//only reload the prefab for the monster if it is different from the current 
			if(CurrentMonster.MonsterID != m_previousMonster)
			{
				// The old model is hidden while the new one loads, with the spinner shown in its
				// place.
				MonsterDisplay.transform.GetChild(0).gameObject.SetActive(false);
				Loading.SetActive(true);
				MonsterDisplay.LoadResourceAsync();
			}
		}
		else
		{
			Loading.SetActive(true);
			// The first load is delayed by one second through Invoke by method name.
			MonsterDisplay.Invoke("LoadResourceAsync", 1.0f);
		}

		// Exactly one mode is true: owned with bio, owned without bio, or not owned.
		bool bioMode = CurrentMonster.IsOwned && m_showingBio;
		bool statsMode = CurrentMonster.IsOwned && !m_showingBio;
		bool lockedMode = !CurrentMonster.IsOwned;

		// Feed and deck buttons appear once the new-user flow reaches their steps, and never for
		// locked monsters.
		bool showFeedButton = !lockedMode && Profile.PlayerProfile.NUF.CurrentStep >= Profile.ProfileNUF.NUFStep.GoToFeeding1;

		BioPanel.SetActive(bioMode);
		StatsPanel.SetActive(statsMode);
		LockedPanel.SetActive(lockedMode);

		int monsterCost = (int)PersistentObjectComponent<RemoteConfigManager>.Instance.ConfigGame.Monster_SecondMonsterCost;
		LockedButton.text = monsterCost.ToString("N0");

		// With no monsters owned the free buy button shows; otherwise the locked button with the
		// configured cost.
		bool buyMonsterAvail = (Profile.PlayerProfile.NumOwnedMonsters == 0);

		bool showDeckButton = !lockedMode && Profile.PlayerProfile.NUF.CurrentStep >= Profile.ProfileNUF.NUFStep.GoToManageMonsterCards;

		FeedButton.SetActive(showFeedButton);
		DeckButton.SetActive(showDeckButton);

		BuyMonsterButton.SetActive(lockedMode && buyMonsterAvail);
		LockedButton.gameObject.SetActive(lockedMode && !buyMonsterAvail);
		BioButton.SetActive(statsMode);
		StatsButton.SetActive(bioMode);
		
		// Next needs the profile's active monster to be owned, not only the one on show.
		bool showNextButton = !lockedMode && Profile.PlayerProfile.Monster != null && Profile.PlayerProfile.Monster.IsOwned;
		NextButton.SetActive(showNextButton);
		DisabledNextButton.SetActive(!showNextButton);

		foreach (ButtonSelectMonster monsterButton in MonsterButtons)
		{
			monsterButton.SetSelected(CurrentMonster.Index == monsterButton.MonsterID);
		}


		Name.text = CurrentMonster.Name;

		LevelUpRondel.SetMonster(CurrentMonster);
		// Sets the ring and level to the shown monster's current values without animating a gain.
		LevelUpRondel.DoBeforeXPGain();

		if (statsMode)
		{
			PopulateStats();
		}

		if (bioMode)
		{
			PopulateBio();
		}

		if (lockedMode)
		{
			PopulateLocked();
		}
	}

	void PopulateStats()
	{
		Health.text = string.Format("{0:N0}", CurrentMonster.Health);
		// Two lines: attack damage as a whole number over charge rate as a percent.
		Megazone.text = string.Format("{0:N0}\n{1}", CurrentMonster.MegazoneAtkDmg, OffsetStat(CurrentMonster.MegazoneChargeRate));
		Critical.text = string.Format("{0}\n{1}", OffsetStat(CurrentMonster.CriticalDmg), OffsetStat(CurrentMonster.CriticalChance));
		InteractionBuff.text = OffsetStat( CurrentMonster.InteractionBuff );
		GachaChance.text = string.Format("{0:N0}", CurrentMonster.GatchaChance);
		BlueBuff.text = OffsetStat(CurrentMonster.ElementMultiplier(Data.Element.Blue));
		GreenBuff.text = OffsetStat(CurrentMonster.ElementMultiplier(Data.Element.Green));
		RedBuff.text = OffsetStat(CurrentMonster.ElementMultiplier(Data.Element.Red));
		YellowBuff.text = OffsetStat(CurrentMonster.ElementMultiplier(Data.Element.Yellow));

		// Maps each stat to its slot in StatDisplays: both Megazone stats share slot 1 and both
		// critical stats slot 2, while slot 0 is the milestone. StatDisplays needs at least nine
		// animators.
		Dictionary<Profile.ProfileMonster.MonsterStats, int> statDataMapping = new Dictionary<Profile.ProfileMonster.MonsterStats, int>()
		{
			{ Profile.ProfileMonster.MonsterStats.MegazoneAtkDmg, 1 },
			{ Profile.ProfileMonster.MonsterStats.MegazoneChargeRate, 1 },
			{ Profile.ProfileMonster.MonsterStats.CriticalDmg, 2 },
			{ Profile.ProfileMonster.MonsterStats.CriticalChance, 2 },
			{ Profile.ProfileMonster.MonsterStats.InteractionBuff, 3 },
			{ Profile.ProfileMonster.MonsterStats.GatchaChance, 4 },
			{ Profile.ProfileMonster.MonsterStats.ElementMultiplier_Red, 5 },
			{ Profile.ProfileMonster.MonsterStats.ElementMultiplier_Green, 6 },
			{ Profile.ProfileMonster.MonsterStats.ElementMultiplier_Blue, 7 },
			{ Profile.ProfileMonster.MonsterStats.ElementMultiplier_Yellow, 8 }
		};

		if(PersistentObjectComponent<TemporaryRewards>.Instance.GlobalMonsterLevelData != null)
		{
			foreach(LevelUpData.StatIncrease statInc in PersistentObjectComponent<TemporaryRewards>.Instance.GlobalMonsterLevelData.StatsIncreased)
			{
				// Stats missing from the map trigger nothing.
				Profile.ProfileMonster.MonsterStats stat = (Profile.ProfileMonster.MonsterStats)statInc.StatIndex;
				if(statDataMapping.ContainsKey(stat))
				{
					StatDisplays[statDataMapping[stat]].SetTrigger("hub_stats_levelup");
				}
			}

			if(PersistentObjectComponent<TemporaryRewards>.Instance.GlobalMonsterLevelData.MilestoneIncreased)
			{
				StatDisplays[0].SetTrigger("hub_stats_levelup");
			}

			// Cleared after the triggers so the highlights play only the first time stats show
			// after a level-up.
			PersistentObjectComponent<TemporaryRewards>.Instance.ClearGlobalMonsterLevelData();
		}
	}

	string OffsetStat(float stat)
	{
		// 1.25 gives "+25%", 0.8 gives "-20%" and 1.0 gives "+0%".
		return string.Format("{0:+0%;-0%;+0%}", stat-1f);
	}

	void PopulateBio()
	{
		Data.StringTableData stringTable = Data.Database.Instance.GetData<Data.StringTableData>();
		BioText.text = stringTable.Translate(string.Format("ID_MONSTER_{0}_BIO", CurrentMonster.MonsterID));
	}
	
	void PopulateLocked()
	{
		Data.StringTableData stringTable = Data.Database.Instance.GetData<Data.StringTableData>();
		// The locked panel shows the same bio string as the bio panel.
		LockedText.text = stringTable.Translate(string.Format("ID_MONSTER_{0}_BIO", CurrentMonster.MonsterID));

		// The element boost only tints the icon and backing; its sprite is not changed here.
		ElementBuffIcon.color = StatIconLibrary.MonsterStats[CurrentMonster.MonsterData.ElementalStatBoost].IconColor;
		ElementBuffBacking.color = StatIconLibrary.MonsterStats[CurrentMonster.MonsterData.ElementalStatBoost].BackingColor;

		MonsterStatsLibrary.StatEntry primaryStat = StatIconLibrary.MonsterStats[CurrentMonster.MonsterData.PrimaryStatBoost];
		PrimaryBuffIcon.sprite = primaryStat.Icon;
		PrimaryBuffBacking.color = primaryStat.BackingColor;
		PrimaryBuffPrefix.text = stringTable.Translate(primaryStat.BioPrefixID);
		PrimaryBuffPostfix.text = stringTable.Translate(primaryStat.BioPostfixID);

		MonsterStatsLibrary.StatEntry secondaryStat = StatIconLibrary.MonsterStats[CurrentMonster.MonsterData.SecondaryStatBoost];
		SecondaryBuffIcon.sprite = secondaryStat.Icon;
		SecondaryBuffBacking.color = secondaryStat.BackingColor;
		SecondaryBuffPrefix.text = stringTable.Translate(secondaryStat.BioPrefixID);
		SecondaryBuffPostfix.text = stringTable.Translate(secondaryStat.BioPostfixID);
	}
	
	public void RefreshImmediate()
	{
		Refresh();
	}

	public void Clear()
	{
		// Reloads the display with an empty path and hides the spinner; the deck button stays
		// visible here.
		MonsterDisplay.ResourcePath = string.Empty;
		MonsterDisplay.LoadResourceAsync();
		Loading.SetActive(false);

		FeedButton.SetActive(false);
		DeckButton.SetActive(true);

		BuyMonsterButton.gameObject.SetActive(false);

		NextButton.SetActive(false);
		DisabledNextButton.SetActive(true);

		foreach (ButtonSelectMonster monsterButton in MonsterButtons)
		{
			monsterButton.SetSelected(false);
		}

		Name.text = string.Empty;
		Health.text = string.Empty;
		Megazone.text = string.Empty;
		Critical.text = string.Empty;
		InteractionBuff.text = string.Empty;
		GachaChance.text = string.Empty;
		BlueBuff.text = string.Empty;
		GreenBuff.text = string.Empty;
		RedBuff.text = string.Empty;
		YellowBuff.text = string.Empty;
	}
}
