using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The damage change shown over a card ("+20", "-5"), and where experience boost effects appear.
/// </summary>
public class CardAttaboys : MonoBehaviour
{
    /// <summary>Text showing the damage change.</summary>
    public Text DamageText;

    /// <summary>Animator playing the attaboy.</summary>
    public Animator Animator;

    /// <summary>Where an elemental experience boost appears.</summary>
    public Transform ExpBoostElementalLocator;

    /// <summary>Where a regular experience boost appears.</summary>
    public Transform ExpBoostRegularLocator;

    private const string PlayState = "card_attaboy";

    /// <summary>Sets the damage change to show, with its sign.</summary>
    public void SetDamage(int delta)
    {
        if (DamageText != null)
        {
            DamageText.text = delta >= 0 ? "+" + delta.ToString("N0") : delta.ToString("N0");
        }
    }

    /// <summary>Plays the attaboy showing the damage change.</summary>
    public void Play()
    {
        if (Animator != null)
        {
            Animator.Play(PlayState);
        }
    }
}
