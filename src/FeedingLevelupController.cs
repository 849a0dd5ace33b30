using UnityEngine;

using Data;
using Profile;

[RequireComponent (typeof(Animator))]
public class FeedingLevelupController : MonoBehaviour
{
    public MonsterLevelUpRondel LevelUpRondel;
    public MonsterLevelUpPopulator LevelUpPopulator = null;
    public FeedingCardContainer FeedingCardContainer = null;

    private int m_rondelSiblingIndex = 0;

    private Audio.IPlayingAudioEvent m_fireworks;

    private void OnEnable()
    {
        // The rondel's starting sibling index is saved here so ResetScene can put it back after
        // ShowStats moves it to the front.
        m_rondelSiblingIndex = LevelUpRondel.transform.GetSiblingIndex();
    }

    // Triggered from animation event in timeline
    public void OnLevelUp()
    {
        // Input is blocked from the start of the level-up until ShowStats lifts the shield.
        InputShield.EnableInputShield();
    }

    // Triggered from animation event in timeline
    public void OnRondelBoundsChanged()
    {
        LevelUpRondel.UpdateLevelText();
        LevelUpRondel.RondelAnimator.SetTrigger("levelup");
        PersistentObjectComponent<AudioManager>.Instance.PlaySFX("GlobalAudio:SFX/UI/Levelup/Level Up");
    }

    // Triggered from animation event in timeline
    public void OnRondelTargetReached()
    {
        // Stats are shown only when level data is pending, and only after one second. With no
        // data, the shield raised in OnLevelUp stays up.
        if (PersistentObjectComponent<TemporaryRewards>.Instance.MonsterLevelData != null)
        {
            Invoke("ShowStats", 1.0f);
        }
    }

    // Play a sound when a new stat is shown
    public void PlayStatGainSFX()
    {
        PersistentObjectComponent<AudioManager>.Instance.PlaySFX("GlobalAudio:SFX/UI/Levelup/Stat Gain");
    }

    void ShowStats()
    {
        // Start fireworks until the level up finishes
        m_fireworks = PersistentObjectComponent<AudioManager>.Instance.PlaySFX("GlobalAudio:SFX/UI/Levelup/Fireworks");

        PersistentObjectComponent<AudioManager>.Instance.PlaySFX("GlobalAudio:SFX/UI/Results/Info Panel In");

        LevelUpRondel.transform.SetAsLastSibling(); // Move the rondel to the front
        GetComponent<Animator>().SetBool("levelup", true); // Show the stats panel

        if(PersistentObjectComponent<TemporaryRewards>.Instance.MonsterLevelData.MilestoneIncreased)
        {
            GetComponent<Animator>().SetTrigger("multiStat.enter");

            var burstBonus = PersistentObjectComponent<RemoteConfigManager>.Instance.ConfigGame.PC_ForMilestone;
            // The milestone bonus is a remote-config value, cast to int, so any fraction is
            // dropped.
            PlayerProfile.Currency.Increase((int)burstBonus);
        }
        else
        {
            GetComponent<Animator>().SetTrigger("singleStat.enter");
        }

        // Re-enable input
        InputShield.DisableInputShield();
    }
    
    // Add level up rewards
    public void FinishLevelUp()
    {
        if (m_fireworks != null)
        {
            m_fireworks.Stop();
            m_fireworks = null;
        }

        // The shield goes up again for the outro and comes down in ResetScene.
        InputShield.EnableInputShield();
        GetComponent<Animator>().SetBool("levelup", false);
        PersistentObjectComponent<TemporaryRewards>.Instance.MonsterLeveledUp(null);
    }

    // Triggered from animation event in timeline for level up
    public void OnOutroFinished()
    {
        Invoke("ResetScene", 0.2f);
    }

    void ResetScene()
    {
        // The rondel goes back to its saved index so the drawing order matches the one it had
        // before ShowStats.
        LevelUpRondel.transform.SetSiblingIndex(m_rondelSiblingIndex);
        InputShield.DisableInputShield();
    }
}
