using System;
using System.Collections;
using System.Collections.Generic;
using Data;
using UnityEngine;

/// <summary>
/// Represents a player's deck (attacker or defender)
/// </summary>
public abstract class GameDeck : MonoBehaviour
{
	// Prefabs and resources
	public GameObject CardTemplate;
	public CardLocator[] Locators;
	public CardAudioLibrary AudioLibrary;

	// Resource collections
	public BaseResourceCollectionLibrary HandSkillLibrary;
	public Transform HandSkillEffectLocator;

	/// <summary>
	/// The card currently set by the player, awaiting use in the next round
	/// </summary>
	public GameObject CurrentCard { get; protected set; }

	public DeckAnimations DeckAnimations { get; protected set; }
	public List<GameObject> Deck { get; protected set; }
	public List<GameObject> Hand { get; protected set; }
	public List<GameObject> Trash { get; set; }
	public List<GameObject> Graveyard { get; set; }

	public SignalWatcher SignalWatcher { get; protected set; }
	private List<GameObject> DealtCards { get; set; }

	void Awake()
	{
		Deck = new List<GameObject>();
		Hand = new List<GameObject>();
		Trash = new List<GameObject>();
		Graveyard = new List<GameObject>();

		CurrentCard = null;

		DeckAnimations = GetComponent<DeckAnimations>();

		SignalWatcher = new SignalWatcher();

		DealtCards = new List<GameObject>();

		// Sorting here, before Initialise, means every later loop and HandIndex follows ascending
		// SortOrder.
		Array.Sort(Locators, delegate(CardLocator a, CardLocator b)
		{
			// Put CardLocators in order from bottom to top
			return a.SortOrder.CompareTo(b.SortOrder);
		});

		// Called last so subclasses see the lists, SignalWatcher and DeckAnimations already
		// created.
		Initialise();
	}

	/// <summary>
	/// Each locator is made last sibling in array order, so the highest SortOrder ends last and
	/// draws on top in the UI.
	/// </summary>
	private void SortLocators()
	{
		foreach (CardLocator locator in Locators)
		{
			// Put the last dealt cards on top
			locator.transform.SetAsLastSibling();
		}
	}

	public virtual void StartTurn()
	{
		if (Hand.Count != 0)
		{
			Debug.DebugBreak();
		}

		GameObject card;
		AudioManager audioManager = PersistentObjectComponent<AudioManager>.Instance;
		audioManager.RestartEvent("BattleAudio:SFX/Battle/Cards Appear");

		// Fill Hand with cards from Deck
		var locatorsToFill = new List<CardLocator>();
		// Only empty locators draw; occupied ones keep their card. Deck[0] is the top of the deck.
		for (int i = 0; i < Locators.Length; i++)
		{
			CardLocator current = Locators[i];
			if (current.Card == null)
			{
				if (Deck.Count == 0)
				{
					Debug.LogError("No more cards in the Deck. This should not happen - the deck should always be refilled in Cleanup()");
					ShuffleDeck();
				}

				card = Deck[0];
				Hand.Add(card);
				Deck.RemoveAt(0);

				// Set some one-time values for this new card
				var multiplierData = card.GetComponent<CardMultiplierData>();
				// HandIndex is the locator index, not the card's position in Hand.
				multiplierData.HandIndex = i;
				var container = card.GetComponent<EffectContainer>();
				container.PlaySkill.ResetDamage();
				var populator = card.GetComponent<CardPopulator>();
				populator.RefreshDamage();
				var trigger = card.GetComponent<HUDCardTooltipTrigger>();
				trigger.Deck = this;

				// Add card to this card locator
				current.Card = card;

				// Hide new card until animation sets it to visible
				card.SetVisible(false);

				locatorsToFill.Add(current);
				DealtCards.Add(card);
				OnCardDealt(card);
			}
		}

		// Child animators stay off during dealing; Cleanup re-enables them on the cards about to
		// be dealt.
		SetAnimatorsEnabled(false);
		StartCoroutine(DealNewCard(locatorsToFill));
	}

	protected virtual void OnCardDealt(GameObject card)
	{
		// A card dealt later catches up with the hand skills already active on the other cards.
		foreach (GameObject other in GetAllOtherCards(card))
		{
			HandSkillEffect skill = other.GetComponent<EffectContainer>().HandSkill;
			if (skill != null && skill.IsActive)
			{
				skill.RefreshMultipliers();
				skill.ActivateCatchups(this, card);
			}
		}
	}

	IEnumerator DealNewCard(List<CardLocator> locators)
	{
		const string prefix = "DealNewCard";
		// The key includes the concrete type so attacker and defender sequences are kept apart.
		string key = GetType () + prefix;
		AnimationSequence seq = GameContext.Instance.AnimationSequenceManager.CreateSequence (key);
		foreach (CardLocator locator in locators)
		{
			DeckAnimations.DealNewCard(seq, locator);
		}
		// The signal fires once all deal animations in the sequence have run, and only then is the
		// controller notified.
		seq.AddCallback(SignalWatcher.Activate, "OnCardDealt");
		seq.Start();
		yield return StartCoroutine(SignalWatcher.Wait("OnCardDealt"));
		
		// Signal that card-dealing animations are all done
		Utilities.InvokeEndOfFrame(GameContext.Instance.Controller, "OnCardDealtAnimationFinished");
	}
	
	/// <summary>
	/// CurrentCard is set only if chosenCard is in Hand; a null or foreign card leaves it null. The
	/// locator is still raised to the top even then.
	/// </summary>
	public void ChooseCard(GameObject chosenCard)
	{
		CurrentCard = null;
		foreach (GameObject card in Hand)
		{
			if (card == chosenCard)
			{
				CurrentCard = chosenCard;
				break;
			}
		}

		OnCardChosen();

		if (chosenCard != null)
		{
			var locator = chosenCard.GetComponentInParent<CardLocator>();
			if (locator != null)
			{
				locator.transform.SetAsLastSibling();
			}
		}

		DeckAnimations.ChooseCard();
	
		GameContext.Instance.HUD.AttaboyManager.CardNameAttaboys.Show(CurrentCard);

		// Runs at choose time, before the other play skills are activated in ActivatePlaySkills.
		ActivateExperienceBoostPlaySkill();
	}

	/// <summary>
	/// Removes the chosen card from hand and discards it into the Graveyard or Trash
	/// </summary>
	public void DiscardCard()
	{
		// Make sure discard animation is in last-card-wins order
		SortLocators();

		// Saviour cards go to Graveyard, which is never reshuffled, so they leave the draw cycle.
		// Everything else can come back via Trash.
		if (CurrentCard != null)
		{
			Hand.Remove(CurrentCard);

			var effect = CurrentCard.GetComponent<EffectContainer>();
			if (effect.PlaySkill.Effect.EffectData.SkillType == PlaySkillType.Saviour)
			{
				Graveyard.Add(CurrentCard);
			}
			else
			{
				Trash.Add(CurrentCard);
			}
		}

		DeckAnimations.DiscardCard();
	}

	public void EndTurn()
	{
		DealtCards.Clear();
	}

	/// <summary>
	/// Shuffles the cards from the Trash back into the Deck
	/// </summary>
	public void ShuffleDeck()
	{
		// Trash goes to the bottom of Deck, so cards already in Deck are dealt before reshuffled
		// ones. Trash is always empty afterwards.
		Trash.Shuffle();
		Deck.AddRange(Trash);

		Trash.Clear();
	}

	/// <summary>
	/// Ends the round by enabling the attack/defend animator, and cleaning up anything left over
	/// </summary>
	public void Cleanup()
	{
		DeckAnimations.Cleanup();

		// We need to reshuffle the deck if the number of remaining cards
		// is less than the number of cards we need.
		int remainingCards = 0;
		// remainingCards is the number of empty locators, which is how many cards the next
		// StartTurn draws. For example, 3 empty locators with 2 cards in Deck triggers a
		// reshuffle, while 3 in Deck does not.
		for (int i = 0; i < Locators.Length; i++)
		{
			CardLocator current = Locators[i];
			if (current.Card == null)
				remainingCards++;
		}

		if (remainingCards > Deck.Count)
			ShuffleDeck();

		// Re-enable animators on the top n cards
		for (int i = 0; i < remainingCards && i < Deck.Count; i++)
		{
			GameObject card = Deck[i];
			var anim = card.GetComponent<Animator>();
			if (anim != null)
				anim.enabled = true;
		}

	}

	private void SetAnimatorsEnabled(bool enable)
	{
		foreach (Transform child in transform)
		{
			var anim = child.GetComponent<Animator>();
			if (anim != null)
				anim.enabled = enable;
		}
	}

	/// <summary>
	/// Returns both hands; List.Remove drops only the first occurrence of card, and a null card
	/// removes nothing.
	/// </summary>
	public List<GameObject> GetAllOtherCards(GameObject card)
	{
		var toReturn = new List<GameObject>();

		toReturn.AddRange(Hand);
		toReturn.AddRange(OpposingDeck.Hand);

		if (card != null)
			toReturn.Remove(card);

		return toReturn;
	}

	public void ActivateCatchups()
	{
		StartCoroutine(ActivateCatchupsCoroutine());
	}

	IEnumerator ActivateCatchupsCoroutine() {
		Animator cardAnimator;
		float totalTime;
		foreach (GameObject card in Hand)
		{
			var container = card.GetComponent<EffectContainer>();
			if (container.PlaySkill.Effect.EffectData.SkillType == PlaySkillType.Catchup)
			{
				DeckAnimations.ActivateCatchup(card);
				
				// Wait until the appearance animations are finished
				
				cardAnimator = card.GetComponent<Animator>();
				totalTime = cardAnimator.GetCurrentAnimatorStateInfo(0).length;
				
				// Catchup cards are activated one at a time, each waiting for OnCatchupActivated
				// before the next starts.
				yield return StartCoroutine(SignalWatcher.Wait("OnCatchupActivated"));
			}
		}

		Utilities.InvokeEndOfFrame(GameContext.Instance.Controller, "OnCatchupsActivated");
	}

	public void OnCatchupActivated()
	{
		SignalWatcher.Activate("OnCatchupActivated");
	}


	/// <summary>
	/// Animates any cards in hand with a Hand Skill effect
	/// </summary>
	public void ActivateHandSkills()
	{
		StartCoroutine(ActivateHandSkillsCoroutine());
	}
	
	const float SkillIconActivateDelay = 0.2f;

	IEnumerator ActivateHandSkillsCoroutine()
	{
		for (int i = 0; i < Hand.Count; i++)
		{
			GameObject card = Hand[i];
			var container = card.GetComponent<EffectContainer>();
			// Already active hand skills are skipped. Each activation waits for
			// OnHandSkillActivated, and the index in the key keeps sequences distinct.
			if (container.HandSkill != null && !container.HandSkill.IsActive)
			{
				var animations = card.GetComponent<CardEffectAnimations>();
				animations.Deck = this;

				string key = string.Format ("{0}ActivateHandSkillsCoroutine{1}",GetType().ToString(), i);
				AnimationSequence seq = GameContext.Instance.AnimationSequenceManager.CreateSequence (key);
				seq.AddCallback(container.HandSkill.ActivateEffect);
				seq.AddCallback(container.HandSkill.ActivateAnimation, this);

				seq.AddDelay (SkillIconActivateDelay);
				seq.Start ();
				yield return StartCoroutine(SignalWatcher.Wait("OnHandSkillActivated"));
			}
		}

		Utilities.InvokeEndOfFrame(GameContext.Instance.Controller, "OnHandSkillsActivated");
	}

	public void OnHandSkillActivated()
	{
		SignalWatcher.Activate("OnHandSkillActivated");
	}

	public void OnCardValueBumpFinished()
	{
	}

	/// <summary>
	/// Deactivates a hand skill on the Chosen card
	/// </summary>
	public void DeactivateHandSkills()
	{
		// Only an active skill on the chosen card is deactivated; in every other case the
		// controller gets the Skipped event so the flow still advances.
		if (CurrentCard != null)
		{
			var container = CurrentCard.GetComponent<EffectContainer>();
			if (container.HandSkill != null && container.HandSkill.IsActive)
			{
				container.HandSkill.DeactivateEffect();
				return;
			}
		}

		// Don't deactivate skill, but send signal as if we did
		Utilities.InvokeEndOfFrame(GameContext.Instance.Controller, "OnHandSkillsDeactivatedSkipped");
	}

	/// <summary>
	/// Should be called when a deactivated hand skill animation has finished
	/// </summary>
	public void OnHandSkillDeactivated()
	{
		if (CurrentCard != null)
		{
			var container = CurrentCard.GetComponent<EffectContainer>();
			if (container.HandSkill != null)
			{
				// Clear out this card's multipliers and get ready to take values back from other cards
				CurrentCard.GetComponent<CardMultiplierCollection>().ReceivedMultipliers.Set(1.0f);
				CardMultiplierData currentMultiplierData = CurrentCard.GetComponent<CardMultiplierData>();

				// Remove this card's effect from other cards' multipliers
				List<GameObject> otherCards = GetAllOtherCards(CurrentCard);
				// Only the slot at this card's Index is reset on other cards, for example 1.5 back
				// to 1.0. Cards whose slot is already 1.0 are left alone, and their damage is not
				// recalculated.
				for (int i = 0; i < otherCards.Count; i++)
				{
					var otherCardMultipliers = otherCards[i].GetComponent<CardMultiplierCollection>();
					if (otherCardMultipliers.ReceivedMultipliers[currentMultiplierData.Index] != 1.0f)
					{
						otherCardMultipliers.ReceivedMultipliers[currentMultiplierData.Index] = 1.0f;
						var otherContainer = otherCards[i].GetComponent<EffectContainer>();
						otherContainer.PlaySkill.AddBaseMultipliers(otherCardMultipliers.ReceivedMultipliers);
						var otherPopulator = otherCards[i].GetComponent<CardPopulator>();
						otherPopulator.RefreshDamage();
					}
				}
			}
		}

		Utilities.InvokeEndOfFrame(GameContext.Instance.Controller, "OnHandSkillsDeactivated");
	}

	public void ActivateElementChange()
	{
		StartCoroutine(ActivateElementChangeCoroutine());
	}

	/// <summary>
	/// Animates any cards in hand with an ElementChange Hand Skill effect
	/// </summary>
	IEnumerator ActivateElementChangeCoroutine()
	{
		for (int i = 0; i < Hand.Count; i++)
		{
			GameObject card = Hand[i];
			var container = card.GetComponent<EffectContainer>();
			if (container.HandSkill != null)
			{
				if (container.HandSkill.EffectDefinition.Type == HandSkillType.ElementChange)
				{
					var animations = card.GetComponent<CardEffectAnimations>();
					animations.Deck = this;

					var effect = container.HandSkill as ElementChangeEffect;
					// The effect is always activated, but the coroutine waits only when an
					// animation is actually played.
					effect.ActivateEffect();
					if (effect.ShouldActivateAnimation)
					{
						effect.ActivateAnimation(this);
						yield return StartCoroutine(SignalWatcher.Wait("OnElementChangeHandSkillActivated"));
					}
				}
			}
		}

		Utilities.InvokeEndOfFrame(GameContext.Instance.Controller, "OnElementChangeHandSkillsActivated");
	}

	public void OnElementChangeHandSkillActivated()
	{
		SignalWatcher.Activate("OnElementChangeHandSkillActivated");
	}

	public void TickCombust()
	{
		StartCoroutine(TickCombustCoroutine());
	}

	/// <summary>
	/// Two passes: the first ticks every Combust card and waits for a signal after each one that
	/// combusts. The second marks them and plays "isCombusted". Hand is not changed here; removal
	/// happens in DeactivateCombust.
	/// </summary>
	IEnumerator TickCombustCoroutine()
	{
		// Tick each Combust card in Hand
		foreach (GameObject card in Hand)
		{
			var container = card.GetComponent<EffectContainer>();
			if (container.HandSkill != null && container.HandSkill.EffectDefinition.Type == HandSkillType.Combust)
			{
				var combustEffect = container.HandSkill as CombustEffect;
				combustEffect.DecrementAbilityCharge();
				if (combustEffect.Combusted)
				{
					// Combust reuses the OnHandSkillActivated signal, so the same callback ends
					// both kinds of wait.
					yield return StartCoroutine(SignalWatcher.Wait("OnHandSkillActivated"));
				}
			}
		}

		// Mark Combust cards as combusted
		foreach (GameObject card in Hand)
		{
			var container = card.GetComponent<EffectContainer>();
			if (container.HandSkill != null && container.HandSkill.EffectDefinition.Type == HandSkillType.Combust)
			{
				var combustEffect = container.HandSkill as CombustEffect;
				if (combustEffect.Combusted)
				{
					combustEffect.SetCombustedCard(card);
					card.GetComponentInChildren<Animator>().Play("isCombusted");
				}
			}
		}

		Utilities.InvokeEndOfFrame(GameContext.Instance.Controller, "OnCardCombustAnimationFinished");
	}

	public void OnCombustTicked()
	{
		SignalWatcher.Activate("OnCombustTicked");
	}

	/// <summary>
	/// Removes combusted cards from the hand
	/// </summary>
	public void DeactivateCombust()
	{
		// Combusted effects are collected first and removed later in sequence callbacks, so Hand
		// is never modified while it is being enumerated.
		List<CombustEffect> combustedEffects = new List<CombustEffect>();
		foreach (GameObject card in Hand)
		{
			var container = card.GetComponent<EffectContainer>();
			if (container.HandSkill != null && container.HandSkill.EffectDefinition.Type == HandSkillType.Combust)
			{
				var combustEffect = container.HandSkill as CombustEffect;
				if (combustEffect.Combusted)
				{
					combustedEffects.Add(combustEffect);
				}
			}
		}

		if (combustedEffects.Count > 0)
		{
			AnimationSequence seq = GameContext.Instance.AnimationSequenceManager.CreateSequence();
			foreach (CombustEffect effect in combustedEffects)
			{
				// The outro only plays when a combusted card was recorded, but the removal
				// callback is queued either way.
				if (effect.CombustedCard != null)
				{
					var anim = effect.CombustedCard.GetComponentInChildren<Animator>();
					seq.AddAnimation(anim, "outro");
				}
				seq.AddCallback(RemoveCombustedCard, effect.Context.CardObject);
			}
			seq.AddCallback(GameContext.Instance.Controller.OnCombustDeadCardsRemoved);
			seq.Start();
		}
		else
		{
			Utilities.InvokeEndOfFrame(GameContext.Instance.Controller, "OnCombustDeadCardsRemoved");
		}
	}

	private void RemoveCombustedCard(GameObject card)
	{
		// The card is reparented under the deck and moved to Trash, so a later ShuffleDeck returns
		// it to the Deck.
		card.transform.SetParent(transform, false);
		Hand.Remove(card);
		Trash.Add(card);
	}

	/// <summary>
	/// Requires CurrentCard. Critical, Saviour and DrainThief multipliers are only recorded on the
	/// effect here; DrainThief applies only to Drain skills.
	/// </summary>
	public void StartAttack()
	{
		// Figure out damage multipliers but don't apply it until other effects are activated
		var container = CurrentCard.GetComponent<EffectContainer>();
		BattleEffect effect = container.PlaySkill;

		CriticalHitManager critManager = GameContext.Instance.CriticalHitManager;
		if (critManager.ApplyCriticalHit(effect))
		{
			effect.AddCriticalHit( effect.Context.User.CriticalHitMultiplier );
		}

		TargetableComponent target = effect.Context.Target;
		SaviourBuff saviourBuff = target.BuffList.Get<SaviourBuff>();
		if (saviourBuff != null && saviourBuff.ApplySaviour( target, effect.ElementalMultiplier ))
		{
			effect.AddSaviourMultiplier();
		}

		DrainThiefBuff drainThiefBuff = target.BuffList.Get<DrainThiefBuff>();
		if( drainThiefBuff != null && effect.Effect.EffectDefinition.Type == PlaySkillType.Drain )
		{
			drainThiefBuff.SetDamage( effect );
			effect.AddDrainThiefMultiplier();
		}
	}

	/// <summary>
	/// Requires CurrentCard. Poison runs after the main damage animation starts and the play skill
	/// is deactivated.
	/// </summary>
	public void ApplyDamage()
	{
		// Apply damage to target Player
		var container = CurrentCard.GetComponent<EffectContainer>();
		BattleEffect effect = container.PlaySkill;
		var target = effect.Context.Target;
		var animation = target.Health.Animator;
		int damage = effect.CalculatedDamage;
		animation.StartDamageAnimation(damage);

		effect.Effect.DeactivateEffect(effect);

		PoisonCheck();
	}

	/// <summary>
	/// The timeline is advanced here only when neither drain branch returned early. Drain is
	/// skipped when Saviour applied or the calculated damage is 0 or less.
	/// </summary>
	public void DrainCheck()
	{
		// Handle Drain Effects and their animations
		var container = CurrentCard.GetComponent<EffectContainer>();
		var effect = container.PlaySkill;
		if (effect.Saviour == false && effect.Effect.EffectDefinition.Type == PlaySkillType.Drain)
		{
			if( effect.DrainThief == true )
			{
				Debug.Log("Drain Stolen!");
				var target = effect.Context.Target;
				var drainThiefBuff = target.BuffList.Get<DrainThiefBuff>();
				if (drainThiefBuff != null && drainThiefBuff.ApplyDrain(target))
				{
					return;
				}
			}
			if (effect.CalculatedDamage > 0)
			{
				if (effect.Effect.ActivateEffect(effect, OpposingDeck.CurrentCard))
				{
					return;
				}
			}
		}
		
		GameContext.Instance.Controller.EventTimelineManager.AdvanceCurrentTimeline();
	}

	public void MegazoneChargeCheck()
	{
		// Handle MegazoneCharge effects
		var container = CurrentCard.GetComponent<EffectContainer>();
		var effect = container.PlaySkill;
		if (effect.Effect.EffectDefinition.Type == PlaySkillType.MegazoneCharge)
		{
			effect.Effect.ActivateEffect(effect, OpposingDeck.CurrentCard);
		}

		GameContext.Instance.Controller.EventTimelineManager.AdvanceCurrentTimeline();
	}

	/// <summary>
	/// Saviour suppresses poison entirely, and a PoisonBlockerBuff on the target is checked before
	/// the skill type.
	/// </summary>
	public void PoisonCheck()
	{
		// Activate poison damage
		var container = CurrentCard.GetComponent<EffectContainer>();
		BattleEffect effect = container.PlaySkill;
		var target = effect.Context.Target;
		if (effect.Saviour == false)
		{
			if(target.BuffList.Contains<PoisonBlockerBuff>())
			{
				Debug.Log("Poison Blocked!");
			}
			else if (effect.Effect.EffectDefinition.Type.IsPoison() && effect.Effect.ActivateEffect(effect, OpposingDeck.CurrentCard))
			{
				ShowPoisonAttaboys(effect);
			}
		}
	}

	protected abstract void ShowPoisonAttaboys(BattleEffect currentEffect);

	protected abstract void Initialise();
	protected abstract void OnCardChosen();

	protected abstract GameDeck OpposingDeck {get;}

	/// <summary>
	/// Performs deferred PlaySkill activation
	/// </summary>
	/// <returns>True if there should be an animation delay, False otherwise.</returns>
	public bool ActivatePlaySkills()
	{
		bool result = false;
		if (CurrentCard != null)
		{
			var container = CurrentCard.GetComponent<EffectContainer>();
			BattleEffect effect = container.PlaySkill;
			switch (effect.Effect.EffectDefinition.Type)
			{
				// ExperienceBoost was already activated in ChooseCard through
				// ActivateExperienceBoostPlaySkill, so it is skipped here.
				case PlaySkillType.ExperienceBoost:
					// Since activateExperienceBoost() assumes no skills exist before its
					// application we have to run it before any of the other skills to ensure
					// max party exp is calculated properly.
					break;
				case PlaySkillType.Provoke:
				case PlaySkillType.Saviour:
				case PlaySkillType.Haste:
				case PlaySkillType.PoisonBlocker:
				case PlaySkillType.DrainThief:
					effect.Effect.ActivateEffect(effect, OpposingDeck.CurrentCard);
					break;

				// A switcheroo needs the opposing chosen card; without one the blocked animation
				// plays and no delay is requested.
				case PlaySkillType.Switcheroo:
					if (this.OpposingDeck.CurrentCard != null)
					{
						effect.Effect.ActivateEffect(effect, OpposingDeck.CurrentCard);
						result = true;

						StartCoroutine(ActivateSwitcherooCoroutine());
					}
					else
					{
						GameContext.Instance.HUD.SwitcherooManager.PlaySwitcherooBlocked();
					}
					break;
			}
			// Effect multipliers are added for every skill type, including types with no case
			// above.
			effect.AddEffectMultipliers();
		}

		// Returns true if an animation delay is needed.
		return result;
	}

	public void ActivateExperienceBoostPlaySkill()
	{
		if (CurrentCard != null)
		{
			var container = CurrentCard.GetComponent<EffectContainer>();
			BattleEffect effect = container.PlaySkill;
			switch (effect.Effect.EffectDefinition.Type)
			{
				// Only the ExperienceBoost case with an animation defers the controller call.
				// For any other skill or no chosen card, it is notified immediately.
				case PlaySkillType.ExperienceBoost:
					// Since activateExperienceBoost() assumes no skills exist before its
					// application we have to run it before any of the other skills to ensure
					// max party exp is calculated properly.
					ExperienceBoostEffect boostEffect = effect.Effect as ExperienceBoostEffect;
					boostEffect.ActivateEffect(effect, OpposingDeck.CurrentCard);
					if(boostEffect.Effect != null)
					{						
						AttaboyAnimEvents  attaboyAnimEvents  = boostEffect.Effect.GetComponent<AttaboyAnimEvents>();
						attaboyAnimEvents.OnAnimationFinishedCallback = delegate(){
							GameContext.Instance.Controller.OnExperienceBoostAnimationFinished(this);	
						};
					}
					else
					{
						GameContext.Instance.Controller.OnExperienceBoostAnimationFinished(this);
					}
					return;
			}
		}
		
		GameContext.Instance.Controller.OnExperienceBoostAnimationFinished(this);
	}

	/// <summary>
	///  Special case for switcheroo, which needs a confirm dialog first
	///  to decide if the skill really should activate
	/// </summary>
	private IEnumerator ActivateSwitcherooCoroutine()
	{
		// Only the first "switcheroo" resource is used. With no resource, or a play skill that is
		// not a SwitcherooEffect, the controller is told OnPlaySkillsActivated straight away.
		ResourcesObject[] resources = HandSkillLibrary.GetResources("switcheroo");
		if (resources != null && resources.Length > 0)
		{
			ResourcesObject resource = resources[0];

			GameObject from = CurrentCard;
			GameObject to = OpposingDeck.CurrentCard;
			BattleEffect battleEffect = from.GetComponent<EffectContainer>().PlaySkill;
			PlaySkillEffect playSkill = battleEffect.Effect;
			SwitcherooEffect effect = playSkill as SwitcherooEffect;
			if (effect != null)
			{
				PersistentObjectComponent<AudioManager>.Instance.PlaySFX("BattleAudio:SFX/UI/Cards/Switcheroo");

				// Create two instances of the Switcheroo animation, one for each card
				CreateSwitcheroo(resource, from, to, effect.OtherDamage);
				CreateSwitcheroo(resource, to, from, effect.ThisDamage);

				// Wait until both damage effects have activated
				yield return StartCoroutine(SignalWatcher.Wait("OnSwitcherooActivated", 2));

				// Finally, apply both cards' multipliers
				ApplySwitcherooMultipliers(from, effect.OtherDamage);
				ApplySwitcherooMultipliers(to, effect.ThisDamage);
			}
		}
		
		Utilities.InvokeEndOfFrame(GameContext.Instance.Controller, "OnPlaySkillsActivated");
	}
	
	private void CreateSwitcheroo(ResourcesObject resource, GameObject from, GameObject to, int intendedDamage)
	{
		SwitcherooLocator fromLocator = from.GetComponent<CardEffectAnimations>().SwitcherooLocator;
		SwitcherooLocator toLocator = to.GetComponent<CardEffectAnimations>().SwitcherooLocator;
		SwitcherooManager manager = GameContext.Instance.HUD.SwitcherooManager;

		// Create the Switcheroo position animation
		GameObject switcherooObject = GameResourcesObject.Instantiate(resource, fromLocator.transform);
		// The object is instantiated at the source locator and then reparented with world position
		// kept, so it starts at the card but lives in the manager's container.
		switcherooObject.transform.SetParent(manager.Container, true);

		var positionAnim = switcherooObject.GetComponentInChildren<SwitcherooPositionAnimation>();
		positionAnim.Setup(fromLocator.transform, toLocator.transform, fromLocator);
		positionAnim.OnAnimationFinishedCallback = delegate
		{
			// Shake camera when switcheroo object reaches the other side
			Animator camShake = GameContext.Instance.Controller.DynamicCamera.GetComponent<Animator>();
			if(camShake != null)
			{
				camShake.Play("gameCam_camera_shake01");
			}
		};

		// Create the Switcheroo damage animation
		var damageAnim = switcherooObject.GetComponentInChildren<SwitcherooDamageAnimation>();
		damageAnim.Setup(fromLocator.DamageText, fromLocator, from.GetComponent<EffectContainer>().PlaySkill, intendedDamage);
		damageAnim.OnAnimationFinishedCallback = delegate
		{
			// Signal Switcheroo has finished
			SignalWatcher.Activate("OnSwitcherooActivated");
		};
	}

	private void ApplySwitcherooMultipliers(GameObject card, int intendedDamage)
	{
		// Apply damage multiplier set by animation
		BattleEffect battleEffect = card.GetComponent<EffectContainer>().PlaySkill;
		EffectContext context = battleEffect.Context;
		float multiplier = intendedDamage / battleEffect.RawCalculatedDamage;
		
		// Add as a buff so it can be correctly accessed later (e.g., for ReceivedMultipliers),
		// but make sure to check for duplicates first
		BuffList buffList = context.User.BuffList;
		SwitcherooBuff existingBuff = buffList.Get<SwitcherooBuff>();
		if (existingBuff != null)
		{
			Debug.LogWarning("Duplicate switcheroo buffs found!");
		}
		
		// Code smell: This is the only place where we add a buff outside of a Buff class
		var buff = new SwitcherooBuff(context.ToBuffContext(), multiplier);
		buffList.AddBuff(buff);
		
		// Apply multiplier to damage
		battleEffect.AddEffectMultipliers();
		
		// Refresh damage count to reflect new multiplier
		var populator = card.GetComponent<CardPopulator>();
		populator.RefreshDamage();
	}
	
	/// <summary>
	/// Returns true only when both decks have a chosen card and both share Haste or Switcheroo.
	/// Matching Switcheroos also play the blocked animation. Any other matching type returns false.
	/// </summary>
	public static bool SimultaneousActivatePlaySkills()
	{
		GameContext context = GameContext.Instance;
		GameObject atkCard = context.AttackDeck.CurrentCard;
		GameObject defCard = context.DefenseDeck.CurrentCard;
		if (atkCard != null && defCard != null)
		{
			BattleEffect atkBattle = atkCard.GetComponent<EffectContainer>().PlaySkill;
			BattleEffect defBattle = defCard.GetComponent<EffectContainer>().PlaySkill;
			if (atkBattle.Effect.EffectDefinition.Type == defBattle.Effect.EffectDefinition.Type)
			{
				// Both cards have the same skill type
				switch (atkBattle.Effect.EffectDefinition.Type)
				{
					case PlaySkillType.Haste:
						return true;
					case PlaySkillType.Switcheroo:
						GameContext.Instance.HUD.SwitcherooManager.PlaySwitcherooBlocked();
						return true;
				}
			}
		}

		return false;
	}
}
