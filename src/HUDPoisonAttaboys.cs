using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows that one side was poisoned: the damage a turn and the turns it lasts.
/// </summary>
public class HUDPoisonAttaboys : MonoBehaviour
{
    /// <summary>Text of the damage a turn.</summary>
    public Text DamageText;

    /// <summary>Text of the turns the poison lasts.</summary>
    public Text TurnsText;

    /// <summary>Animator playing the attaboy.</summary>
    public Animator Animator;

    private const string PoisonState = "attaboy_poison";

    /// <summary>Shows the poison just inflicted.</summary>
    public void OnPoisonInflicted(PoisonBuff buff)
    {
        if (buff == null)
        {
            return;
        }
        if (DamageText != null)
        {
            DamageText.text = Mathf.RoundToInt(buff.DamagePerTurn).ToString("N0");
        }
        if (TurnsText != null)
        {
            TurnsText.text = buff.TurnExpiry.ToString();
        }
        if (Animator != null)
        {
            Animator.Play(PoisonState);
        }
    }
}
