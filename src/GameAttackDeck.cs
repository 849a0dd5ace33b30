/*
 * Builds the player's attack deck for battle and hands card choices to the battle controller.
 * Initialise registers the deck on the game context and creates a hidden card for each configured
 * id. Start then gives each card play and hand skill effects built from the context's monster and
 * city. CardChosen is reset each turn and set once a card or the megazone is chosen.
 */
using UnityEngine;
using System;
using Data;

/// <summary>
/// Adds an AttackDeckAnimations component, which OnMonsterSelectAction expects when it casts
/// DeckAnimations.
/// </summary>
[RequireComponent(typeof(AttackDeckAnimations))]
public class GameAttackDeck : GameDeck
{
	#region Properties

	public bool CardChosen { get; private set; }
	
	public Animator HUD;

	protected override GameDeck OpposingDeck
	{
		get { return GameContext.Instance.DefenseDeck; }
	}

	#endregion

	#region GameDeck

	protected override void Initialise()
	{
		GameContext.Instance.AttackDeck = this;
		CardChosen = false;
		
		var cardIds = GameDeckCardManager.AttackCards;
		var cardData = Database.Instance.GetData<AttackCardData>();
		
		foreach (var cardId in cardIds)
		{
			var obj = UnityEngine.Object.Instantiate<GameObject>(CardTemplate);
			obj.transform.SetParent(transform, false);

			var card = obj.GetComponent<AttackCardPopulator>();
			card.Card = cardData[cardId];
			card.Refresh();
			
			//temporarily hard code multiplier deck bit, as originally only the attack deck had them.
			var data = obj.GetComponent<CardMultiplierData>();
			data.DeckIndex = CardMultiplierData.Deck.Attack;

			var anim = obj.GetComponent<CardAnimEvents>();
			anim.Deck = this;

			Deck.Add(obj);
			obj.SetVisible(false);
		}

		// Shuffling happens after every card is added, so the deck follows the id list's order
		// only when the flag is off.
		if (GameDeckCardManager.ShuffleAttackCards)  {
			Deck.Shuffle();
		}
	}

	#endregion

	#region MonoBehaviour

	/// <summary>
	/// Runs after the cards exist. Each card's EffectContainer receives play and hand skill effects
	/// built for this monster and city.
	/// </summary>
	private void Start()
	{
		var context = GameContext.Instance;
		var monsterObject = context.Monster.gameObject;
		var cityObject = context.City.gameObject;

		foreach (var card in Deck)
		{
			var container = card.GetComponent<EffectContainer>();

			container.PlaySkill = context.EffectFactory.CreatePlaySkillEffect(card, monsterObject, cityObject);
			container.HandSkill = context.EffectFactory.CreateHandSkillEffect(card, monsterObject, cityObject);
		}
	}


	private void OnDestroy()
	{
		var context = GameContext.Instance;

		// Checked because the context can be null here; the reference is cleared only while the
		// context still exists.
		if (context != null)
		{
			context.AttackDeck = null;
		}
	}

	#endregion

	public override void StartTurn()
	{
		base.StartTurn();
		CardChosen = false;
	}

	public void OnMonsterSelectAction()
	{
		var deckAnimations = DeckAnimations as AttackDeckAnimations;
		deckAnimations.Glow();

		this.HUD.SetTrigger("yourturn.execute");

		var script = GameContext.Instance.NUFController.GetComponent<NUFEventController>();
		script.OnChooseCards(Hand);
	}

	protected override void OnCardChosen()
	{
		CardChosen = true;
		
		var battle = GameContext.Instance.Controller;

		// A null current card means the megazone was chosen instead of a card.
		if (CurrentCard != null)
		{
			//make specific attack card play it's specific sound
			if (AudioLibrary != null)
			{
				var pop = CurrentCard.GetComponent<AttackCardPopulator>();
				AudioLibrary.PlayCardSFX(pop.FlavourImage.sprite.name);
			}

			battle.ChooseCard();
		}
		else
		{
			battle.ChooseMegazone();
		}
		
		this.HUD.SetTrigger("yourturn.reset");
	}
	
	protected override void ShowPoisonAttaboys(BattleEffect currentEffect)
	{
		var effect = currentEffect.Effect as PoisonEffect;
		// Only poison effects show attaboys; other effects are ignored.
		if(effect != null)
		{
			var poisonAttaboys = GameContext.Instance.HUD.AttaboyManager.CityPoisonAttaboys;
			poisonAttaboys.OnPoisonInflicted(effect.Buff);
		}
	}
}
