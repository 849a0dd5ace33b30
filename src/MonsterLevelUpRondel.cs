/*
 * Animates a monster's experience ring and level counter around an XP gain. DoBeforeXPGain records
 * the monster's experience and sets the ring's start and bounds for its level; DoAfterXPGain must
 * run after the profile's experience changes and uses that recorded value to show the gain, fire
 * the animator trigger and play a sound while the ring moves. The sound stops when the ring
 * reaches its target or the component is disabled.
 */
using UnityEngine;

public class MonsterLevelUpRondel : MonoBehaviour
{
	public AnimatedRadialValue Rondel;
	public UnityEngine.UI.RawImage MonsterWinImage;
	public UnityEngine.UI.Image MonsterLoseImage;
	public UnityEngine.UI.Text Exp;
	public AnimatedValue Level;
	public Animator RondelAnimator;
	public MonsterGraphicsLibrary MonsterGraphicsLibrary;
	public Transform ExpBoostLocator;
	private Profile.ProfileMonster m_currentMonster;
	private int m_previousExp = 0;
	private Audio.IPlayingAudioEvent m_expSFX;

	private void OnEnable()
	{
		Rondel.OnTargetValueReached.AddListener(StopExpSFX);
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
		if(m_expSFX != null)
		{
			m_expSFX.Stop(false);
			m_expSFX = null;
		}
	}

	public void SetMonster(Profile.ProfileMonster monster, bool won = true)
	{
		// Remembered for both XP calls; won chooses the portrait texture or the loss sprite, and
		// only the matching image stays active.
		m_currentMonster = monster;

		if(won)
		{
			MonsterWinImage.texture = MonsterGraphicsLibrary[monster.MonsterID].RondelPortrait.texture;
		}
		else
		{
			MonsterLoseImage.sprite = MonsterGraphicsLibrary[monster.MonsterID].RondelPortraitLoss;
		}

		MonsterWinImage.gameObject.SetActive(won);
		MonsterLoseImage.gameObject.SetActive(!won);
	}

	public void DoBeforeXPGain()
	{
		// Falls back to the profile's active monster when none was set; with neither, the call
		// does nothing.
		if(m_currentMonster == null)
		{
			m_currentMonster = Profile.PlayerProfile.Monster;
		}
		if(m_currentMonster == null)
		{
			return;
		}

		m_previousExp = m_currentMonster.Exp;
		int minExp, nextLevelExp;
		ExperienceUtility.ExpBoundsForLevel(m_currentMonster.Level, out minExp, out nextLevelExp, true);
		Rondel.SetInitialValues(m_previousExp, minExp, nextLevelExp);

		Level.CurrentValue = m_currentMonster.Level;
		Level.TargetValue = m_currentMonster.Level;
		// Current and target both set to the level so the counter starts without counting.
		Level.UpdateImmediately(false);
	}

	public void DoAfterXPGain()
	{
		if(m_currentMonster == null)
		{
			m_currentMonster = Profile.PlayerProfile.Monster;
		}
		if(m_currentMonster == null)
		{
			return;
		}

		// Example: 120 recorded before and 170 now gives "+50" plus the translated XP suffix. A
		// zero or negative change shows no text, trigger or sound, but the ring still gets its
		// target.
		int xpDelta = m_currentMonster.Exp - m_previousExp;
		Data.StringTableData stringTable = Data.Database.Instance.GetData<Data.StringTableData>();
		if(xpDelta > 0)
		{
			Exp.text = "+" + xpDelta.ToString() + stringTable.Translate("XP");
			RondelAnimator.SetTrigger("xpgain");

			m_expSFX = PersistentObjectComponent<AudioManager>.Instance.PlaySFX("GlobalAudio:SFX/UI/Levelup/Exp Gain");
		}

		int minExp, nextLevelExp;
		// Bounds come from the level at this moment, so a level gained since DoBeforeXPGain uses
		// the new level's range.
		ExperienceUtility.ExpBoundsForLevel(m_currentMonster.Level, out minExp, out nextLevelExp, true);
		Rondel.SetTargetValues(m_currentMonster.Exp, minExp, nextLevelExp);
	}

	public void UpdateLevelText()
	{
		Level.TargetValue = m_currentMonster.Level;
	}
}
