using UnityEngine;

/// <summary>
/// Animations of a hand slot (on a CardLocator): lighten, darken, highlight, deal and reset.
/// </summary>
[RequireComponent(typeof(CardLocator))]
public class CardLocatorAnimations : MonoBehaviour
{
    /// <summary>Animator of the slot.</summary>
    public Animator Animator;

    private const string LightenState = "cardlocator_lighten";
    private const string DarkenState = "cardlocator_darken";
    private const string HighlightState = "cardlocator_highlight";
    private const string DealState = "cardlocator_deal";
    private const string ResetState = "cardlocator_reset";

    private void Awake()
    {
        if (Animator == null)
        {
            Animator = GetComponent<Animator>();
        }
    }

    /// <summary>Shows the slot at full brightness.</summary>
    public void PlayLightenAnimation()
    {
        Play(LightenState);
    }

    /// <summary>Dims the slot (a card not chosen).</summary>
    public void PlayDarkenAnimation()
    {
        Play(DarkenState);
    }

    /// <summary>Bounces the slot of the chosen card.</summary>
    public void PlayHighlightAnimation()
    {
        Play(HighlightState);
    }

    /// <summary>
    /// Adds the dealing of the slot's card to the sequence: the card is shown, then the deal
    /// animation plays.
    /// </summary>
    public void PlayDealAnimation(AnimationSequence sequence)
    {
        GameObject card = GetComponent<CardLocator>().Card;
        if (card != null)
        {
            sequence.AddCallback(ShowCard, card);
        }
        sequence.AddAnimation(Animator, DealState);
    }

    /// <summary>Resets the slot after its card was discarded.</summary>
    public void PlayResetAnimation()
    {
        Play(ResetState);
    }

    private void ShowCard(GameObject card)
    {
        card.SetVisible(true);
    }

    private void Play(string state)
    {
        if (Animator != null)
        {
            Animator.Play(state);
        }
    }
}
