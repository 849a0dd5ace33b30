/*
 * Runs the card-pack reveal screen one card at a time. Static entry points find the screen under
 * UIRoot. SetCardPack stores pack art for the next Show, Show keeps only the rewards that hold
 * cards, and OnCardRevealedStart and OnCardRevealedFinished pass reveal events to the instance.
 * CurrentCard counts finished reveals: RevealCard shows the card at that index, OnRevealFinished
 * plays its voice and advances, and PlayNextRevealCard requests the next card or brings in the
 * Next button. An input shield blocks touches during each reveal and during the exit.
 */
using System.Linq;
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

using Audio;
using Data;

[RequireComponent(typeof(CardRevealPopulator))]
public class CardRevealAnimationController : MonoBehaviour
{
	public Animator ButtonNext;
	public GameObject ButtonContinue;
	public Animator ButtonShare;
	public CardAudioLibrary AudioLibrary;
	public GameObject[] Particles2Hide4Share;

	/// <summary>
	/// Static and shared. Show clears it at its end whether or not the screen was found, so
	/// SetCardPack must be called again before each Show.
	/// </summary>
	private static CardPackDescription CurrentPackDescription { get; set; }

	public static void Show (List<GameReward> rewards)
	{
		// If the UIRoot tag or the "CardPackReveal" child is missing, nothing is shown.
		GameObject uiRootObject = GameObject.FindGameObjectWithTag("UIRoot");
		if (uiRootObject != null)
		{
			GameObject revealScreen = GetCardPackRevealScreen(uiRootObject.GetComponent<UIRoot>());
			if (revealScreen != null)
			{
				var cards = new List<Card>();
				foreach (var reward in rewards)
				{
					// Rewards without a card are skipped, e.g. three rewards with one card produce
					// a single reveal.
					if (reward.Card != null)
						cards.Add(reward.Card);
				}

				var controller = revealScreen.GetComponent<CardRevealAnimationController>();
				controller.Show(uiRootObject, cards);
			}
		}

		//When show completes clear the cardpack information
		CurrentPackDescription = null;
	}

	public static void SetCardPack(CardPackDescription cardPack)
	{
		CurrentPackDescription = cardPack;
	}

	public static void OnCardRevealedStart(UIRoot uiRoot)
	{
		GameObject revealScreen = GetCardPackRevealScreen(uiRoot);
		if (revealScreen != null)
		{
			CardRevealAnimationController controller = revealScreen.GetComponent<CardRevealAnimationController>();
			controller.RevealCard();
		}
	}

	public static void OnCardRevealedFinished(UIRoot uiRoot)
	{
		GameObject revealScreen = GetCardPackRevealScreen(uiRoot);
		if (revealScreen != null)
		{
			CardRevealAnimationController controller = revealScreen.GetComponent<CardRevealAnimationController>();
			controller.OnRevealFinished();
		}
	}
	
	private static GameObject GetCardPackRevealScreen (UIRoot uiRoot)
	{
		return uiRoot.PopupsOverFrame.GetChildByName("CardPackReveal");
	}
	
	private GameObject UIRootObject { get; set; }

	/// <summary>
	/// Index of the next card to reveal. After a reveal finishes it equals the number of cards
	/// revealed, which DoShareCard uses to pick the last one.
	/// </summary>
	private int CurrentCard { get; set; }

	private IPlayingAudioEvent FireworksSFX { get; set; }
	
	private void Show (GameObject uiRootObject, List<Card> cards)
	{
		// The shield stays on until OnRevealFinished turns it off.
		InputShield.EnableInputShield();

		// init the card button states
		ButtonContinue.SetActive(false);
		
		UIRootObject = uiRootObject;
		CurrentCard = 0;
		
		CardRevealPopulator populator = GetComponent<CardRevealPopulator>();
		populator.Cards = cards;

		// Without a stored pack, the populator gets null pack art and null particles.
		if(CurrentPackDescription != null)
		{
			populator.RefreshCards(CurrentPackDescription.RevealPackImage, CurrentPackDescription.ExplodeParticles);
		}
		else
		{
			populator.RefreshCards(null, null);
		}

		Animator animator = uiRootObject.GetComponent<Animator>();
		// Clears any exit trigger still pending so it can't fire against the new enter.
		animator.ResetTrigger("card_pack_reveal.exit_screen");
		animator.SetTrigger("card_pack_reveal.enter");

		// An earlier pack-open sound is faded out before its handle is replaced.
		if (FireworksSFX != null)
		{
			FireworksSFX.Stop(true); // allow to fade out
		}
		FireworksSFX = PersistentObjectComponent<AudioManager>.Instance.PlaySFX("MenuAudio:SFX/UI/Cards/Card Pack Open");
		PersistentObjectComponent<AudioManager>.Instance.RestartEvent("MenuAudio:SFX/UI/Cards/Card Reveal Tadaa");
	}
	
	private void RevealCard()
	{
		CardRevealPopulator populator = GetComponent<CardRevealPopulator>();

		if (CurrentCard < populator.ActiveCards.Count)
		{
			PersistentObjectComponent<AudioManager>.Instance.PlaySFX("MenuAudio:SFX/UI/Cards/Card Reveal");
			// The second reveal sound follows the first after 0.75 seconds.
			Invoke("PlayRevealSFX", 0.75f);

			// hide the continue button
			ButtonContinue.SetActive(false);

			GameObject card = populator.ActiveCards[CurrentCard];
			card.SetActive(true);
			// The true argument lets the lookup find the card's Animator even on inactive objects.
			Animator animator = card.transform.GetComponentInParent<Animator>(true);
			animator.Play("card_reveal_card_intro");

			populator.RefreshTooltip(card.GetComponent<CardPopulator>().Card);
		}
	}
	
	private void PlayRevealSFX()
	{
		PersistentObjectComponent<AudioManager>.Instance.PlaySFX("MenuAudio:SFX/UI/Cards/Card Tadaa");
	}
	
	private void OnRevealFinished()
	{
		InputShield.DisableInputShield();

		// play the voice for the current card
		CardRevealPopulator populator = GetComponent<CardRevealPopulator>();
		if (CurrentCard < populator.ActiveCards.Count)
		{
			GameObject card = populator.ActiveCards[CurrentCard];
			// The card's voice is chosen by the name of its flavour sprite.
			string flavour = card.GetComponent<CardPopulator>().FlavourImage.sprite.name;
			AudioLibrary.PlayCardSFX(flavour);
		}

		if (CurrentCard == 0)
		{
			ButtonShare.Play("button_in");
		}

		// For example, with three cards the first two reveals bring back the Continue button, and
		// after the third (CurrentCard 3) the Next button comes in.
		CurrentCard++;
		if (CurrentCard < populator.ActiveCards.Count)
		{
			ButtonContinue.SetActive(true);
		}
		else
		{
			ButtonNext.Play("button_in");
		}
	}
	
	public void PlayNextRevealCard()
	{
		InputShield.EnableInputShield();

		// hide next button
		CardRevealPopulator populator = GetComponent<CardRevealPopulator>();
		if (CurrentCard < populator.ActiveCards.Count)
		{
			ButtonContinue.SetActive(false);
			
			Animator animator = UIRootObject.GetComponent<Animator>();
			animator.SetTrigger("card_pack_reveal_new_card");
		}
		else
		{
			ButtonNext.Play ("button_in");
		}
	}

	public void DoShareCard()
	{
		CardRevealPopulator populator = GetComponent<CardRevealPopulator>();
		// Shares the most recently revealed card, e.g. after two reveals Cards[1]. Before any
		// reveal nothing happens.
		if (CurrentCard > 0 && CurrentCard <= populator.Cards.Count)
		{
			foreach (var particles in Particles2Hide4Share)
			{
				particles.SetActive(false);
			}

			// ShowParticles removes itself, so each share restores the hidden particles once.
			SocialShare.OnShareComplete += ShowParticles;
			var card = populator.Cards[CurrentCard - 1];
			SocialShare.ShareCard(card, card is AttackCard);
		}
	}
	
	public void ExitScreen()
	{
		InputShield.EnableInputShield();

        StartCoroutine(_ExitScreen());
	}

    /// <summary>
    /// Waits 1.5 seconds before the exit animation and 0.5 seconds more before raising the
    /// currency, token and energy change notifications and releasing the input shield.
    /// </summary>
    IEnumerator _ExitScreen()
	{
		yield return new WaitForSeconds(1.5f);

		if (FireworksSFX != null)
		{
			FireworksSFX.Stop(true); // allow to fade out
			FireworksSFX = null;
		}

		ButtonShare.Play("button_out");

		Animator animator = UIRootObject.GetComponent<Animator>();
		animator.SetTrigger("card_pack_reveal.exit_screen");

		yield return new WaitForSeconds(0.5f);

		Profile.PlayerProfile.Currency.CurrencyChanged();
		Profile.PlayerProfile.Tokens.CurrencyChanged();
		Profile.PlayerProfile.Energy.EnergyChanged();

		InputShield.DisableInputShield();
	}

	private void ShowParticles()
	{
		SocialShare.OnShareComplete -= ShowParticles;

		foreach (var particles in Particles2Hide4Share)
		{
			particles.SetActive(true);
		}
	}
}
