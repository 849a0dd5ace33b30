using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The damage one side takes, shown over its HUD, with the feedback of a block, a stolen drain,
/// a blocked poison or a critical hit.
/// </summary>
public class HUDDamageAttaboys : MonoBehaviour
{
    /// <summary>Kind of extra feedback.</summary>
    public enum Feedback
    {
        Critical
    }

    /// <summary>Text of the damage.</summary>
    public Text DamageText;

    /// <summary>Animator playing the attaboys.</summary>
    public Animator Animator;

    private const string NormalState = "attaboy_damage";
    private const string BlockedState = "attaboy_blocked";
    private const string DrainStolenState = "attaboy_drain_stolen";
    private const string PoisonBlockedState = "attaboy_poison_blocked";
    private const string CriticalState = "attaboy_critical";

    /// <summary>Shows the damage taken.</summary>
    public void PlayNormal(int damage)
    {
        if (DamageText != null)
        {
            DamageText.text = damage.ToString("N0");
        }
        Play(NormalState);
    }

    /// <summary>Shows that the hit was blocked.</summary>
    public void PlayBlocked()
    {
        Play(BlockedState);
    }

    /// <summary>Shows that the drain was stolen.</summary>
    public void PlayDrainStolen()
    {
        Play(DrainStolenState);
    }

    /// <summary>Shows that the poison was blocked.</summary>
    public void PlayPoisonBlocked()
    {
        Play(PoisonBlockedState);
    }

    /// <summary>Shows extra feedback.</summary>
    public void PlayFeedback(Feedback feedback)
    {
        switch (feedback)
        {
            case Feedback.Critical:
                Play(CriticalState);
                break;
        }
    }

    private void Play(string state)
    {
        if (Animator != null)
        {
            Animator.Play(state);
        }
    }
}
