/*
 * Drives the city's level and experience rondel. OnEnable sets a portrait from the highest card
 * rarity in the defense deck. InitWithLatest or InitWithPreLevelUp sets the starting exp, bounds
 * and level. DoAfterXPGain then aims the rondel at the profile's current exp and shows the gain.
 * m_previousExp and the shared TemporaryRewards fields LastCityXP and LastCityXPBoosted carry
 * values between these calls. The exp sound is kept in m_expSFX and stopped when the rondel
 * reaches its target or the object is disabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class CityLevelUpRondel : MonoBehaviour
{
	public AnimatedRadialValue Rondel;
	public AnimatedValue Level;
	public Text Exp;
	public Animator RondelAnimator;
	public Image Portrait;
	public MonsterGraphicsLibrary MonsterGraphicsLibrary;
	public Transform ExpBoostLocator;

	public GameObject ExpBoostTemplate;

	private bool m_initialised = false;
	private int m_previousExp = 0;

	private Audio.IPlayingAudioEvent m_expSFX;

	private void OnEnable()
	{
		Rondel.OnTargetValueReached.AddListener(StopExpSFX);

		// Initialisation is skipped for this enable if an Init method already ran since the last
		// enable. It is also skipped when GlobalCityLevelData is pending, because
		// InitWithPreLevelUp reads that data.
		if(!m_initialised && PersistentObjectComponent<TemporaryRewards>.Instance.GlobalCityLevelData == null)
		{
			InitWithLatest();
		}
		// Cleared after every enable, so an explicit Init call suppresses only the one enable that
		// follows it.
		m_initialised = false;

		//find the highest rarity card in the city
		int maxRarity = 0;

		Data.DefenseCardData definitions = Data.Database.Instance.GetData<Data.DefenseCardData>();
		int numCardDefinitions = definitions.Count;

		foreach (int cardId in Profile.PlayerProfile.DefenseCards.Deck)
		{
			//check for corrupt public user state
			if (cardId >= numCardDefinitions)
			{
				// Logged and skipped; the lookup below does not run for this id.
				ErrorTypes.LogError(ErrorType.PublicUserStateInvalidCard, new object[]{cardId});
				continue;
			}

			// The rarity is compared as an int, with 0 to 3 mapped to Bronze, Silver, Gold and
			// Diamond below. For example, a deck with rarities 0, 2 and 1 gives 2, the Gold
			// portrait.
			int cardRarity = (int)definitions[cardId].Rarity;
			if (cardRarity > maxRarity)
			{
				maxRarity = cardRarity;
			}
		}

		if (maxRarity == 0)
		{
			Portrait.sprite = MonsterGraphicsLibrary.RondelCityPortraitBronze;
		}
		else if (maxRarity == 1)
		{
			Portrait.sprite = MonsterGraphicsLibrary.RondelCityPortraitSilver;
		}
		else if (maxRarity == 2)
		{
			Portrait.sprite = MonsterGraphicsLibrary.RondelCityPortraitGold;
		}
		else if (maxRarity == 3)
		{
			Portrait.sprite = MonsterGraphicsLibrary.RondelCityPortraitDiamond;
		}
		else
		{
			// Reached for rarity values above 3; an empty deck leaves maxRarity at 0, which also
			// gives Bronze.
			Portrait.sprite = MonsterGraphicsLibrary.RondelCityPortraitBronze;
		}
	}

	private void OnDisable()
	{
		if(m_expSFX != null)
		{
			m_expSFX.Stop(false);
			m_expSFX = null;
		}

		Rondel.OnTargetValueReached.RemoveListener(StopExpSFX);
	}

	private void StopExpSFX()
	{
		if (m_expSFX != null)
		{
			m_expSFX.Stop(false);
			m_expSFX = null;
		}
	}

	public void InitWithLatest()
	{
		Level.CurrentValue = Profile.PlayerProfile.City.Level;
		Level.TargetValue = Profile.PlayerProfile.City.Level;
		Level.UpdateImmediately(false);

		int currentAmount,toNextLevel;
		// Provides the exp bounds of the current level's span, which are passed to the rondel
		// together with the exp value.
		ExperienceUtility.ExpBoundsForLevel(Profile.PlayerProfile.City.Level, out currentAmount, out toNextLevel, false);

		//sanity check level up in case of last sync issues
		if (PersistentObjectComponent<TemporaryRewards>.Instance.LastCityXP != Profile.PlayerProfile.City.Exp)
		{
			// LastCityXP differs from the profile, so the rondel starts at the stored value and
			// animates up to the profile value. For example, a stored 120 and a profile value of
			// 150 shows a gain of 30.
			m_previousExp = PersistentObjectComponent<TemporaryRewards>.Instance.LastCityXP;
			Rondel.SetInitialValues(PersistentObjectComponent<TemporaryRewards>.Instance.LastCityXP, currentAmount, toNextLevel);

			//now do the levelup
			PersistentObjectComponent<TemporaryRewards>.Instance.LastCityXP = Profile.PlayerProfile.City.Exp;
			
			// LastCityXP was updated just above, so a later InitWithLatest sees no difference and
			// does not replay the gain.
			DoAfterXPGain();
		}
		else
		{
			Rondel.SetInitialValues(Profile.PlayerProfile.City.Exp, currentAmount, toNextLevel);
		}

		m_initialised = true;
	}

	//to animate through rondel before showing levelup
	public void InitWithPreLevelUp()
	{
		// Requires GlobalCityLevelData to be set. The rondel starts inside the previous level's
		// bounds, and DoAfterXPGain then targets the current level's bounds, so the animation runs
		// across the level-up.
		int level = PersistentObjectComponent<TemporaryRewards>.Instance.GlobalCityLevelData.PreviousLevel;

		m_previousExp = PersistentObjectComponent<TemporaryRewards>.Instance.GlobalCityLevelData.PreviousExp;

		int currentAmount,toNextLevel;
		ExperienceUtility.ExpBoundsForLevel(level, out currentAmount, out toNextLevel, false);
		
		Rondel.SetInitialValues(m_previousExp, currentAmount, toNextLevel);
		
		Level.CurrentValue = level;
		Level.TargetValue = level;
		Level.UpdateImmediately(false);
		
		// Synced here so a later InitWithLatest does not treat this same gain as a missed one.
		PersistentObjectComponent<TemporaryRewards>.Instance.LastCityXP = Profile.PlayerProfile.City.Exp;

		m_initialised = true;

		DoAfterXPGain();
	}

	public void DoAfterXPGain()
	{
		Data.StringTableData stringTable = Data.Database.Instance.GetData<Data.StringTableData>();

		// m_previousExp is set only by the Init methods. When the gain is zero or negative, no
		// text, trigger or sound plays, but the rondel target is still set.
		int expGain = Profile.PlayerProfile.City.Exp - m_previousExp;

		if(expGain > 0)
		{
			Exp.text = "+" + expGain.ToString()  + stringTable.Translate("XP");
			RondelAnimator.SetTrigger("xpgain");

			// Kept so StopExpSFX can stop it once the rondel reaches its target value.
			m_expSFX = PersistentObjectComponent<AudioManager>.Instance.PlaySFX("GlobalAudio:SFX/UI/Levelup/Exp Gain");

			if(PersistentObjectComponent<TemporaryRewards>.Instance.LastCityXPBoosted)
			{
				GameObject boost = (GameObject) Instantiate(ExpBoostTemplate);
				boost.transform.SetParent(ExpBoostLocator, false);
			}
		}

		int currentAmount,toNextLevel;
		ExperienceUtility.ExpBoundsForLevel(Profile.PlayerProfile.City.Level, out currentAmount, out toNextLevel, false);
		
		Rondel.SetTargetValues(Profile.PlayerProfile.City.Exp, currentAmount, toNextLevel);

		// Cleared on every call, so the boost marker appears for at most one gain.
		PersistentObjectComponent<TemporaryRewards>.Instance.LastCityXPBoosted = false;
	}

	public void UpdateLevelText()
	{
		Level.TargetValue = Profile.PlayerProfile.City.Level;
	}
}
