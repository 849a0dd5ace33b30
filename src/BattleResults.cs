/*
 * Runs the post-battle results screen. BattleUIFlowController calls Initialise with the outcome.
 * Initialise picks the music and the win or lose visuals, grants experience and tokens, records
 * whether the monster levelled up and fires "results.enter". The other public methods move the
 * sequence on: the experience rondel plays, then either the level-up panels or BringInResults,
 * which fills in the population reward from MatchResults at once, later through its events, or as
 * an error. GateOnExitResults and OnOutroAnimFinished end the screen and return to the main menu.
 */
using UnityEngine;
using UnityEngine.UI;
using Audio;

public class BattleResults : MonoBehaviour
{
	public MonsterLevelUpRondel LevelUpRondel;

	public Animator RondelAnimator;
	
	public Text ExperienceReward;
	public Text PopulationNew;
	public Text GatchaNew;

	public GameObject PopulationGroup;
	public GameObject LoadingSpinner;
	public GameObject WinContainer;
	public GameObject LoseContainer;

	[Header("Background")]
	public Image Background;
	public Sprite BackgroundWinTexture;
	public Sprite BackgroundLoseTexture;

	[Header("Debug")]
	public bool ForceLevelUp;
	private bool BattleOnlyDebugMode = false;
	
	/// <summary>
	/// Set in Initialise and read by OnRondelAnimFinished to choose between the level-up panels and
	/// the results panel.
	/// </summary>
	private bool m_levelledUp;
	/// <summary>
	/// Stays false until PopulatePCubedData sees a reward above zero, so zero or negative rewards
	/// play no population sound.
	/// </summary>
	private bool m_popWon;
	private bool m_battleWon;

	/// <summary>
	/// Fireworks sound from the milestone branch of BringInLevelUpInfo; BringInResults stops it and
	/// clears it so it doesn't keep playing.
	/// </summary>
	private IPlayingAudioEvent m_fireworks;

	public BattleUIFlowController FlowController { get; private set; }

	void Awake()
	{
		ForceLevelUp = false;
	}

	void OnEnable()
	{
		// OnOutroAnimFinished depends on this lookup, so the screen must sit under a
		// BattleUIFlowController.
		FlowController = GetComponentInParent<BattleUIFlowController>();
	}

	public void Initialise(bool win)
	{
		// With no NUF battle settings, a main-menu origin and no opponent state, there is nothing
		// to report. The screen logs the error, shows the failure popup and still enters the
		// results animation, but grants no rewards.
		if (NUFBattleSettingsManager.Instance.BattleSettings == null
			&& SceneLoaderMemory.CameFromMainMenu()
            && PersistentObjectComponent<CurrentMatch>.Instance.OpponentUserState == null)
        {
            ErrorTypes.LogError(ErrorType.MatchResultsOpponentUserStateInvalid);
            PCubedFailure();
			this.gameObject.GetComponent<Animator>().SetTrigger("results.enter");
			return;
		}

		m_battleWon = win;
		PersistentObjectComponent<AudioManager>.Instance.PlayMusic(m_battleWon ? "GlobalAudio:Music/Results Win" : "GlobalAudio:Music/Results Lose", true);

		GameMonster monster = GameContext.Instance.Monster;

		LevelUpRondel.SetMonster(monster.Monster, win);
		LevelUpRondel.DoBeforeXPGain();

		WinContainer.SetActive(win);
		LoseContainer.SetActive(!win);
		Background.sprite = win ? BackgroundWinTexture : BackgroundLoseTexture;

		// Captured before AddExperience so that comparing it with the new level detects a
		// level-up.
		int LevelOld = monster.Monster.Level;

		int expReward = 0;
		// The reward source is chosen in order: the fixed reward from the NUF battle settings,
		// then the debug value, then a value computed from the win and the city-to-monster level
		// gap.
		if (NUFBattleSettingsManager.Instance.BattleSettings != null)
		{
			expReward = NUFBattleSettingsManager.Instance.BattleSettings.ExperienceReward;
		}
		else if (BattleOnlyDebugMode)
		{
			expReward = ExperienceUtility.CalculateBattleExp(true, 0);
		}
		else
		{
			// A positive difference means the city's level is above the monster's level. The city
			// holds the opponent's state, or its own when the battle has none.
			int cityLevelDiff = GameContext.Instance.City.Level - monster.Monster.Level;
			expReward = ExperienceUtility.CalculateBattleExp(win, cityLevelDiff);
		}

		ExperienceBoostManager expBoostManager = GameContext.Instance.ExperienceBoostManager;
		// The multiplier starts at 1.0 and grows with boost effects, e.g. 120 XP at 1.25 gives
		// 150.
		expReward = Mathf.RoundToInt(expReward * expBoostManager.MonsterBoostPercentage);

		if (ExperienceReward != null)
		{
			// "N0" adds group separators and no decimals, e.g. 1500 shows as "+1,500 XP" under a
			// culture that uses commas.
			ExperienceReward.text = "+" + expReward.ToString("N0") + " XP";
		}

		// The level-up flag computed next relies on this call raising Level.
		monster.Monster.AddExperience(expReward);

		// was there a level up?
		m_levelledUp = monster.Monster.Level > LevelOld;

		#region Token rewards
		// A win earns the battle settings' token reward or the monster's GatchaChance; a loss
		// earns Token_ForLoss from remote config.
		int tokenReward = 0;
		if (BattleOnlyDebugMode || win)
		{
			if (NUFBattleSettingsManager.Instance.BattleSettings != null)
			{
				tokenReward = NUFBattleSettingsManager.Instance.BattleSettings.VirtualCurrencyReward;
			}
			else
			{
				tokenReward = monster.Monster.GatchaChance;
			}
		} else
		{
			tokenReward = (int)PersistentObjectComponent<RemoteConfigManager>.Instance.ConfigGame.Token_ForLoss;
		}
		// Tokens are added on every call, so running Initialise twice grants them twice.
		Profile.PlayerProfile.Tokens.Increase(tokenReward, false);
		GatchaNew.text = "+" + tokenReward.ToString("N0");
		#endregion

		this.gameObject.GetComponent<Animator>().SetTrigger("results.enter");

		// The profile is saved here only outside NUF battles; NUF battles notify the NUF
		// controller instead.
		if (NUFBattleSettingsManager.Instance.BattleSettings != null)
		{
			GameContext.Instance.NUFController.OnTokensAdded();
		}
		else
		{
			Profile.PlayerProfile.Save();
		}
	}

    private void OnDisable()
    {
        // Removes the handlers that BringInResults attaches while results are pending, so a
        // disabled screen ignores late results.
        MatchResults.OnMatchResultsReadyEvent -= PopulatePCubedData;
        MatchResults.OnMatchResultsFailedEvent -= PCubedFailure;
    }

	public void RondelIn()
	{
		this.gameObject.GetComponent<Animator>().SetTrigger("roundel_in");
	}

	public void PlayTitleSFX()
	{
		// only play if lose
		if (!m_battleWon)
		{
			PersistentObjectComponent<AudioManager>.Instance.PlaySFX("BattleAudio:SFX/UI/Results/You Lose");
		}
	}

	public void StartExperienceRondelAnim()
	{
		// The boost effect appears only when the multiplier is above its 1.0 baseline.
		LevelUpRondel.DoAfterXPGain();

		PersistentObjectComponent<AudioManager>.Instance.PlaySFX("GlobalAudio:SFX/UI/Results/Exp Gain");
		ExperienceBoostManager expBoostManager = GameContext.Instance.ExperienceBoostManager;
		if (expBoostManager.MonsterBoostPercentage > 1.0f)
		{
			expBoostManager.ShowEffect(LevelUpRondel.ExpBoostLocator);
		}
	}

	public void OnRondelBoundsChanged()
	{
		LevelUpRondel.UpdateLevelText();
	}

	public void OnRondelAnimFinished()
	{
		// we want to only do if there was a level up!
		if (m_levelledUp)
		{
			PersistentObjectComponent<AudioManager>.Instance.PlaySFX("GlobalAudio:SFX/UI/Levelup/Level Up");

			Animator resultsAnimator = this.gameObject.GetComponent<Animator>();
			resultsAnimator.SetTrigger("levelup.enter");

			RondelAnimator.SetTrigger("levelup");
		}
		else
		{
			BringInResults();
		}
	}

	public void PlayTokenGainSFX()
	{
		PersistentObjectComponent<AudioManager>.Instance.PlaySFX("BattleAudio:SFX/UI/Results/Token Gain");
	}

	public void PlayPopulationGainSFX()
	{
		if (m_popWon)
		{
			PersistentObjectComponent<AudioManager>.Instance.PlaySFX("BattleAudio:SFX/UI/Results/Population Gain");
		}
	}

	public void PlayStatGainSFX()
	{
		PersistentObjectComponent<AudioManager>.Instance.PlaySFX("GlobalAudio:SFX/UI/Levelup/Stat Gain");
	}

	public void BringInLevelUpInfo()
	{
		PersistentObjectComponent<AudioManager>.Instance.PlaySFX("GlobalAudio:SFX/UI/Results/Info Panel In");

		TemporaryRewards rewards = PersistentObjectComponent<TemporaryRewards>.Instance;
		// On a milestone, the fireworks handle is kept for BringInResults to stop, and
		// PC_ForMilestone currency is granted on each call.
		if (rewards.MonsterLevelData.MilestoneIncreased)
		{
			// do a special sfx for the in
			m_fireworks = PersistentObjectComponent<AudioManager>.Instance.PlaySFX("GlobalAudio:SFX/UI/Levelup/Fireworks");
			Animator resultsAnimator = this.gameObject.GetComponent<Animator>();
			resultsAnimator.SetTrigger("levelupinfomulti.enter");

			var pCubedReward = (int)PersistentObjectComponent<RemoteConfigManager>.Instance.ConfigGame.PC_ForMilestone;
			Profile.PlayerProfile.Currency.Increase(pCubedReward, false);
		}
		else
		{
			Animator resultsAnimator = this.gameObject.GetComponent<Animator>();
			resultsAnimator.SetTrigger("levelupinfosingle.enter");
		}
	}

	public void BringInResults()
	{
		if (m_fireworks != null)
		{
			m_fireworks.Stop(false);
			m_fireworks = null;
		}

		// The spinner shows and the population group stays hidden until one of the branches below
		// fills it in.
		ShowLoadingSpinner();
		PopulationGroup.SetActive(false);

		// NUF battles and battles with no opponent show no population. Results that are ready are
		// shown now, and results that failed show the error. Pending results subscribe to both
		// events, which stay attached until OnDisable.
		if (NUFBattleSettingsManager.Instance.BattleSettings != null || PersistentObjectComponent<CurrentMatch>.Instance.OpponentUserState == null)
		{
			PopulateOfflineData();
		}
		else if (PersistentObjectComponent<MatchResults>.Instance.ResultsSuccess)
		{
			PopulatePCubedData();
		}
		else if (PersistentObjectComponent<MatchResults>.Instance.ResultsFailed)
		{
			PCubedFailure();
		}
		else
		{
			MatchResults.OnMatchResultsReadyEvent += PopulatePCubedData;
			MatchResults.OnMatchResultsFailedEvent += PCubedFailure;
		}

		PersistentObjectComponent<AudioManager>.Instance.PlaySFX("GlobalAudio:SFX/UI/Results/Info Panel In");

		Animator animator = this.gameObject.GetComponent<Animator>();
		animator.SetTrigger("rewards.enter");
		animator.SetTrigger("resultsinfo.enter");

		animator.SetTrigger("roundel_up");
	}

	public void GateOnExitResults()
	{
        // The recording that ShowDoneButton stopped is discarded before the exit animations run.
        PersistentObjectComponent<ReplayKitManager>.Instance.DiscardRecording();

		ExitResults();
	}

    private void ExitResults()
	{
		Animator animator = this.gameObject.GetComponent<Animator>();
		animator.SetTrigger("results.exit");
		animator.SetTrigger("resultsinfo.exit");

		animator.SetTrigger("nextbuttonout");
	}
	
	public void PopulateOfflineData()
	{
		PopulationGroup.SetActive(false);
		HideLoadingSpinner();
	}

	public void PopulatePCubedData()
	{
        PopulationGroup.SetActive(true);
		HideLoadingSpinner();

		var result = PersistentObjectComponent<MatchResults>.Instance.MatchResultDesc;
		// A positive reward gets a "+" prefix, and so does zero ("+0"). A negative reward keeps
		// its own minus sign, e.g. -40 shows as "-40".
		long POPReward = result.UserPointsWon;

		m_popWon = POPReward > 0;

		PopulationNew.text = (POPReward >= 0 ? "+" : "") + POPReward.ToString("N0");

		// MatchResultDesc is read before this clear, so the clear must stay last.
		PersistentObjectComponent<MatchResults>.Instance.ClearMatchResults();
	}

	public void ShowDoneButton()
	{
		PersistentObjectComponent<ReplayKitManager>.Instance.StopRecording();

		Animator animator = this.gameObject.GetComponent<Animator>();
		animator.SetTrigger("nextbuttonin");
	}

    public void PCubedFailure()
    {
        PopulateOfflineData();
        // The population group and spinner are hidden first, and then the popup shows
        // MatchErrorResult.
        PopupHandler.ShowErrorMessage(ErrorType.MatchResultsSubmissionFailure, PersistentObjectComponent<MatchResults>.Instance.MatchErrorResult);
    }

	private void ShowLoadingSpinner()
	{
		// The spinner is optional; showing and hiding both do nothing when it is unassigned.
		if (LoadingSpinner != null)
		{
			LoadingSpinner.SetActive(true);

			// to trigger it we need to do it via playback
			Animator animator = LoadingSpinner.GetComponent<Animator>();
			animator.Play("loading_wheel_anim");
		}
	}

	private void HideLoadingSpinner()
	{
		if (LoadingSpinner != null)
		{
			// to stop the animator we do it this way
			Animator animator = LoadingSpinner.GetComponent<Animator>();
			animator.StopPlayback();

			LoadingSpinner.SetActive(false);
		}
	}

	public void OnOutroAnimFinished()
	{
		// Passes null to TemporaryRewards.MonsterLeveledUp and destroys the registered animations
		// before the scene change.
		PersistentObjectComponent<TemporaryRewards>.Instance.MonsterLeveledUp(null);
		GameContext.Instance.AnimationManager.DestroyRegisteredAnimations();
		FlowController.ExitToMainMenu();
	}
}
