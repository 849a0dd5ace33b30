using UnityEngine;

public abstract class DeckAnimations : MonoBehaviour
{
	public GameDeck Deck;
	public Transform SelectedCardLocator;

	/// <summary>
	/// Every locator is lightened first; then every filled slot except the current card is
	/// darkened.
	/// </summary>
	public void ChooseCard()
	{
		// Loop over locators
		foreach (var locator in Deck.Locators)  
		{
			CardLocatorAnimations ca = locator.GetComponent<CardLocatorAnimations>();
			ca.PlayLightenAnimation();

			if (locator.Card != null)  {
				GameObject card = locator.Card;

				// Find current card
				if (card != Deck.CurrentCard)  {
					// Darken all non-highlight locators
					ca.PlayDarkenAnimation();
				}
				else {
					PersistentObjectComponent<AudioManager>.Instance.PlaySFX("GlobalAudio:SFX/UI/Cards/Card Select");
					// Bounce highlight anim on highlight locator
					ca.PlayHighlightAnimation();
				}
			}

		}

	}

	public void MoveChosenCard()
	{
		// The true flag keeps the world position, so the tween starts from where the card already
		// is.
		Deck.CurrentCard.transform.SetParent(SelectedCardLocator, true);

		var ct = Deck.CurrentCard.GetComponent<UITweenTransform>();
		ct.Begin();
	}

	public void DealNewCard(AnimationSequence sequence, CardLocator locator)
	{
		var comp = locator.GetComponent<CardLocatorAnimations>();
		comp.PlayDealAnimation(sequence);
	}

	public void DiscardCard()
	{
		if (Deck.CurrentCard != null)  {
			Deck.CurrentCard.GetComponent<Animator>().Play("gamecard_discard");

			// HandIndex must be a valid index into Locators, or the lookup throws.
			int id = Deck.CurrentCard.GetComponent<CardMultiplierData>().HandIndex;
			CardLocator locator = Deck.Locators[id];

			var anim = locator.GetComponent<CardLocatorAnimations>();
			anim.PlayResetAnimation();
		}
		else {
			// Invoke callback straight away because there's nothing to animate.
			Utilities.InvokeEndOfFrame(GameContext.Instance.Controller, "OnDiscardAnimationFinished");
		}


	}

	/// <summary>
	/// A catchup card has nothing to animate, so the deck moves on to the next one.
	/// </summary>
	public void ActivateCatchup(GameObject card)
	{
		Utilities.InvokeEndOfFrame(Deck, "OnCatchupActivated");
	}

	public virtual void Cleanup()
	{
		if (Deck.CurrentCard != null)  {
			// The card is parented back under the deck, since MoveChosenCard moved it under
			// SelectedCardLocator.
			Deck.CurrentCard.transform.SetParent(Deck.transform, false);
			Deck.CurrentCard.SetVisible(false);
		}

	}

}
