/*
 * Scores each candidate card against remotely configured conditions and picks the highest scorer,
 * with a level-scaled chance of choosing at random instead. SelectCard builds one AIWeighting per
 * card and rolls each AI configuration's chance through RandomChance. For each configuration that
 * passes, it calls CheckCondition, which looks up the named checker in AIConditionCheckers and
 * adds that condition's points to every card the checker holds true for. Derived classes fill the
 * dictionary in Awake after this Awake creates it, and they set OpponentDeck in Start. Most
 * checkers compare the card with the opponent's played card or hand, using the elemental table for
 * matchups.
 */
using System;
using System.Collections.Generic;
using Data;
using UnityEngine;

/// <summary>
/// Base class for deck AI. Deriving classes should add their functions into the AIConditionCheckers dictionary in Awake.
/// </summary>
public class GameDeckAI : MonoBehaviour
{
	#region Customized inner classes and delegates

	/// <summary>
	/// Signature shared by every condition checker: returns whether the condition holds for one
	/// candidate card, given the current game context.
	/// </summary>
	protected delegate bool AIConditionCheck(GameContext context, GameObject card);

	/// <summary>
	/// Weighting for each card. Sorting reverses comparison to get the highest first.
	/// </summary>
	public class AIWeighting : IComparable<AIWeighting>
	{
		public AIWeighting(GameObject card)
		{
			Points = 0;
			Card = card;
			SuccessfulConditions = new List<string>();
		}

		public int Points { get; set; }

		public GameObject Card { get; set; }

		public List<string> SuccessfulConditions { get; set; }

		/// <summary>
		/// Negates the usual order so List.Sort puts higher points first: 5 against 3 gives -1, so
		/// 5 sorts ahead.
		/// </summary>
		public int CompareTo(AIWeighting other)
		{
			return -1 * Points.CompareTo(other.Points);
		}
	}

	#endregion

	#region Predicate delegates

	/// <summary>
	/// Paired self/other predicates: the self one tests the candidate's play skill, the other one
	/// tests the opposing or hand cards, and both are handed to the shared PlaySkill helpers below.
	/// </summary>
	private static readonly Predicate<PlaySkillType> DrainThiefSelfChecker = (PlaySkillType t) =>
	{
		return t == PlaySkillType.DrainThief;
	};

	private static readonly Predicate<PlaySkillType> DrainThiefOtherChecker = (PlaySkillType t) =>
	{
		return t == PlaySkillType.Drain;
	};

	private static readonly Predicate<PlaySkillType> PoisonBlockerSelfChecker = (PlaySkillType t) =>
	{
		return t == PlaySkillType.PoisonBlocker;
	};

	private static readonly Predicate<PlaySkillType> PoisonBlockerOtherChecker = (PlaySkillType t) =>
	{
		return t.IsPoison();
	};

	#endregion

	/// <summary>
	/// Maps the FunctionName strings from the remote configuration to checker methods; a name
	/// missing here makes the indexer in CheckCondition throw KeyNotFoundException.
	/// </summary>
	protected Dictionary<string, AIConditionCheck> AIConditionCheckers { get; set; }

	/// <summary>
	/// Cleared at the start of each SelectCard; it stays empty when the pick is random or the list
	/// has zero or one card.
	/// </summary>
	public List<AIWeighting> AIWeightings { get; private set; }

	/// <summary>
	/// Gets the opponent deck.
	/// </summary>
	protected GameDeck OpponentDeck { get; set; }

	/// <summary>
	/// Must run before a derived Awake adds its checkers, which is why the derived overrides call
	/// base.Awake first.
	/// </summary>
	protected virtual void Awake()
	{
		AIConditionCheckers = new Dictionary<string, AIConditionCheck>();
		AIWeightings = new List<AIWeighting>();
	}

	/// <summary>
	/// Selects the card.
	/// </summary>
	/// <returns>The card.</returns>
	/// <param name="cards">Cards.</param>
	public virtual GameObject SelectCard(List<GameObject> cards)
	{
		AIWeightings.Clear();

		// Error Checking
		if (cards.Count == 0)
		{
			Debug.LogError("Why would you do this to me");
			return null;
		}
		else if (cards.Count == 1)
		{
			// With a single card no roll is made and no weightings are built.
			return cards[0];
		}

		var context = GameContext.Instance;
		var config = PersistentObjectComponent<RemoteConfigManager>.Instance.ConfigGame;

		// Check base random chance
		if (RandomChance(context, config.AIBaseRandomChance, config.AIMaxRandomChance, (int) config.AIBaseLevel, (int) config.AIMaxLevel))
		{
			// This first roll skips scoring entirely; its chance scales with city level as in
			// RandomChance.
			return cards.GetRandom();
		}

		// Create the weightings
		foreach (var card in cards)
		{
			AIWeightings.Add(new AIWeighting(card));
		}

		// Each configuration rolls its own chance once. When the roll passes, all of its
		// conditions apply to every card; a failed roll skips the whole configuration.
		foreach (var aiconfig in config.AIConfigurations)
		{
			// Check base chance on configuration
			if (RandomChance(context, aiconfig.BaseChance, aiconfig.MaxChance, (int) config.AIBaseLevel, (int) config.AIMaxLevel))
			{
				// Check conditions
				foreach (var condition in aiconfig.Conditions)
				{
					CheckCondition(context, AIWeightings, condition);
				}
			}
		}

		// Sort cards; first is highest
		AIWeightings.Sort();

		// List.Sort is not stable, so among cards tied on points the one returned is not fixed by
		// input order; when no condition is met, every card has 0 points.
		return AIWeightings[0].Card;
	}

	protected bool RandomChance(GameContext context, float baseChance, float maxChance, int baseLevel, int maxLevel)
	{
		// Check level and x% chance
		var currentLevel = context.City.Level;
		// Maps the city level linearly onto 0..1 between the two levels: base 1, max 11 and level
		// 6 give 0.5. Clamping holds levels outside that range at the end chances.
		var scale = (currentLevel - baseLevel) / (float) (maxLevel - baseLevel); // convert to scale from 0 to 1
		scale = Mathf.Clamp(scale, 0f, 1f);
		// With baseChance 0.1, maxChance 0.3 and scale 0.5 the chance is 0.2; a chance of 1 or
		// more always passes, since the roll never exceeds 1.
		var chance = Mathf.Lerp(baseChance, maxChance, scale);
		if (UnityEngine.Random.Range(0f, 1f) <= chance)
		{
			// Passed x% chance
			return true;
		}

		return false;
	}

	/// <summary>
	/// Checks the condition and adjusts weightings based on success.
	/// </summary>
	/// <param name="context">Context.</param>
	/// <param name="weights">Weights.</param>
	/// <param name="condition">Condition.</param>
	protected void CheckCondition(GameContext context, List<AIWeighting> weights, AICondition condition)
	{
		foreach (var weight in weights)
		{
			// Looked up once per card; a null entry is skipped rather than called.
			var checker = AIConditionCheckers[condition.FunctionName];
			if (checker != null && checker(context, weight.Card))
			{
				// Points add up across conditions and configurations, so a condition listed twice
				// counts twice; the message records an entry such as "PlaySkill (5 pts)".
				weight.Points += condition.Points;
				var successMessage = string.Format("{0} ({1} pts)", condition.FunctionName, condition.Points);
				weight.SuccessfulConditions.Add(successMessage);
			}
		}
	}

	/// <summary>
	/// Stands in for names that must be registered but should never score; always false.
	/// </summary>
	protected bool StubConditionChecker(GameContext context, GameObject card)
	{
		// Nothing to check
		return false;
	}
		
	protected bool CombustImminentExplode(GameContext context, GameObject card)
	{
		var hand = card.GetComponent<EffectContainer>().HandSkill;
		if (hand != null && hand.EffectDefinition.Type == HandSkillType.Combust)
		{
			var combust = hand as CombustEffect;
			// True only when the countdown sits exactly one below the starting turn count, e.g.
			// InitialNumTurns 3 with Countdown 2.
			if (combust.InitialNumTurns == (combust.Countdown + 1))
			{
				return true;
			}
		}

		return false;
	}

	protected bool CombustPossibleExplode(GameContext context, GameObject card)
	{
		var hand = card.GetComponent<EffectContainer>().HandSkill;
		// Matches any card carrying a Combust hand skill, whatever its countdown.
		if (hand != null && hand.EffectDefinition.Type == HandSkillType.Combust)
		{
			return true;
		}

		return false;
	}

	protected bool ElementThreeWin(GameContext context, GameObject card)
	{
		// The whole-hand element checks apply only before the opponent has played a card; once
		// CurrentCard is set, ElementChosenWin and ElementChosenLoss apply instead.
		if (OpponentDeck.CurrentCard != null)
		{
			return false;
		}

		// The net count against the opponent's hand must be exactly 3 here, so a net of 4 does not
		// match.
		var element = GetNetElementComparison(card, OpponentDeck.Hand);
		if (element == 3)
		{
			return true;
		}

		return false;
	}

	protected bool ElementChosenWin(GameContext context, GameObject thisCard)
	{
		var otherCard = OpponentDeck.CurrentCard;
		if (otherCard != null)
		{
			var cardPopulator = thisCard.GetComponent<CardPopulator>();
			var otherCardPopulator = otherCard.GetComponent<CardPopulator>();
			if (ElementBeats(cardPopulator.CardElement, otherCardPopulator.CardElement))
			{
				return true;
			}
		}

		return false;
	}

	protected bool ElementTwoWin(GameContext context, GameObject card)
	{
		if (OpponentDeck.CurrentCard != null)
		{
			return false;
		}

		var element = GetNetElementComparison(card, OpponentDeck.Hand);
		if (element == 2)
		{
			return true;
		}

		return false;
	}

	protected bool ElementOneWin(GameContext context, GameObject card)
	{
		if (OpponentDeck.CurrentCard != null)
		{
			return false;
		}

		var element = GetNetElementComparison(card, OpponentDeck.Hand);
		if (element == 1)
		{
			return true;
		}

		return false;
	}

	protected bool ElementOneLoss(GameContext context, GameObject card)
	{
		if (OpponentDeck.CurrentCard != null)
		{
			return false;
		}

		var element = GetNetElementComparison(card, OpponentDeck.Hand);
		if (element == -1)
		{
			return true;
		}

		return false;
	}

	protected bool ElementTwoLoss(GameContext context, GameObject card)
	{
		if (OpponentDeck.CurrentCard != null)
		{
			return false;
		}

		var element = GetNetElementComparison(card, OpponentDeck.Hand);
		if (element == -2)
		{
			return true;
		}

		return false;
	}

	protected bool ElementChosenLoss(GameContext context, GameObject thisCard)
	{
		var otherCard = OpponentDeck.CurrentCard;
		if (otherCard != null)
		{
			var cardPopulator = thisCard.GetComponent<CardPopulator>();
			var otherCardPopulator = otherCard.GetComponent<CardPopulator>();
			if (ElementLoses(cardPopulator.CardElement, otherCardPopulator.CardElement))
			{
				return true;
			}
		}

		return false;
	}

	protected bool ElementThreeLoss(GameContext context, GameObject card)
	{
		if (context.AttackDeck.CurrentCard != null)
		{
			return false;
		}

		var element = GetNetElementComparison(card, context.AttackDeck.Hand);
		if (element == -3)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Counts the hand cards this card beats and those it loses to, then returns wins minus losses;
	/// neutral matchups count as neither. Beating two and losing to one returns 1, and an empty
	/// hand returns 0.
	/// </summary>
	protected int GetNetElementComparison(GameObject thisCard, List<GameObject> hand)
	{
		var thisCardPopulator = thisCard.GetComponent<CardPopulator>();
		var wins = 0;
		var losses = 0;
		foreach (var card in hand)
		{
			var cardPopulator = card.GetComponent<CardPopulator>();
			if (ElementBeats(thisCardPopulator.CardElement, cardPopulator.CardElement))
			{
				wins++;
			}

			if (ElementLoses(thisCardPopulator.CardElement, cardPopulator.CardElement))
			{
				losses++;
			}
		}

		return wins - losses;
	}

	protected bool ElementBeats(Element one, Element two)
	{
		// The swap changes only the local arguments, so the table is read for two against one and
		// a win becomes a loss.
		var isReversedElements = GameContext.Instance.ElementManager.AreElementsReversed;
		if (isReversedElements)
		{
			Utilities.Swap(ref one, ref two);
		}

		var data = Database.Instance.GetData<ElementalData>();
		// The table holds a multiplier: above 1.0 is a win, and exactly 1.0 is neutral, counting
		// as neither a win nor a loss.
		if (data[one, two] > 1.0f)
		{
			return true;
		}

		return false;
	}

	protected bool ElementLoses(Element one, Element two)
	{
		var isReversedElements = GameContext.Instance.ElementManager.AreElementsReversed;
		if (isReversedElements)
		{
			Utilities.Swap(ref one, ref two);
		}

		var data = Database.Instance.GetData<ElementalData>();
		if (data[one, two] < 1.0f)
		{
			return true;
		}

		return false;
	}

	protected bool BasePowerHighest(GameContext context, GameObject card)
	{
		// Compares against every other card in the defense deck's hand, skipping the card itself.
		// Ties still count as highest, so when all damages are equal both BasePowerHighest and
		// BasePowerLowest hold; an empty hand gives true.
		foreach (var other in context.DefenseDeck.Hand)
		{
			if (card != other)
			{
				var effect = card.GetComponent<EffectContainer>();
				var otherEffect = other.GetComponent<EffectContainer>();
				if (effect.PlaySkill.CalculatedDamage < otherEffect.PlaySkill.CalculatedDamage)
				{
					return false;
				}
			}
		}

		return true;
	}

	protected bool BasePowerLowest(GameContext context, GameObject card)
	{
		foreach (var other in context.DefenseDeck.Hand)
		{
			if (card != other)
			{
				var effect = card.GetComponent<EffectContainer>();
				var otherEffect = other.GetComponent<EffectContainer>();
				if (effect.PlaySkill.CalculatedDamage > otherEffect.PlaySkill.CalculatedDamage)
				{
					return false;
				}
			}
		}

		return true;
	}

	protected bool PlaySkill(GameContext context, GameObject card)
	{
		var cardPopulator = card.GetComponent<CardPopulator>();
		// Reads the card's data definition rather than its runtime EffectContainer.
		if (cardPopulator.Card.PlaySkill.Type != PlaySkillType.Empty)
		{
			return true;
		}

		return false;
	}

	protected bool HandSkillEmpty(GameContext context, GameObject card)
	{
		var cardPopulator = card.GetComponent<CardPopulator>();
		if (cardPopulator.Card.HandSkill.Type == HandSkillType.Empty)
		{
			return true;
		}

		return false;
	}

	protected bool HandSkillAffectsOthers(GameContext context, GameObject card)
	{
		var cardPopulator = card.GetComponent<CardPopulator>();
		// Only these six hand skill types count; any other type returns false.
		switch (cardPopulator.Card.HandSkill.Type)
		{
			case HandSkillType.BuffBlueElement:
			case HandSkillType.BuffRedElement:
			case HandSkillType.BuffGreenElement:
			case HandSkillType.BuffYellowElement:
			case HandSkillType.ChargeUp:
			case HandSkillType.Critical:
				return true;
		}

		return false;
	}

	protected bool DrainThiefPlayedCard(GameContext context, GameObject card)
	{
		return PlaySkillPlayedCard(context, card, DrainThiefSelfChecker, DrainThiefOtherChecker);
	}

	protected bool DrainThiefHandCheck(GameContext context, GameObject card)
	{
		return PlaySkillHandCheck(context, card, DrainThiefSelfChecker, DrainThiefOtherChecker);
	}

	protected bool DrainThiefHandPartialCheck(GameContext context, GameObject card)
	{
		return PlaySkillHandPartialCheck(context, card, DrainThiefSelfChecker, DrainThiefOtherChecker);
	}

	protected bool PoisonBlockerPlayedCard(GameContext context, GameObject card)
	{
		return PlaySkillPlayedCard(context, card, PoisonBlockerSelfChecker, PoisonBlockerOtherChecker);
	}

	protected bool PoisonBlockerHandCheck(GameContext context, GameObject card)
	{
		return PlaySkillHandCheck(context, card, PoisonBlockerSelfChecker, PoisonBlockerOtherChecker);
	}

	protected bool PoisonBlockerHandPartialCheck(GameContext context, GameObject card)
	{
		return PlaySkillHandPartialCheck(context, card, PoisonBlockerSelfChecker, PoisonBlockerOtherChecker);
	}

	protected bool SwitcherooPlayedCard(GameContext context, GameObject card)
	{
		var threshold = PersistentObjectComponent<RemoteConfigManager>.Instance.ConfigGame.AISwitcherooDamageThreshold;
		var otherCard = OpponentDeck.CurrentCard;
		if (otherCard != null)
		{
			var cardEffect = card.GetComponent<EffectContainer>().PlaySkill;
			var otherCardEffect = otherCard.GetComponent<EffectContainer>().PlaySkill;
			// True when this card trails the opponent's played card by more than the threshold:
			// with threshold 10, own damage 20 and other 35, 30 < 35 holds.
			if (cardEffect.CalculatedDamage + threshold < otherCardEffect.CalculatedDamage)
			{
				return true;
			}
		}

		return false;
	}

	protected bool SwitcherooHandCheck(GameContext context, GameObject card)
	{
		var threshold = PersistentObjectComponent<RemoteConfigManager>.Instance.ConfigGame.AISwitcherooDamageThreshold;
		// Applies only while the opponent has not played and the selected action is not Megazone.
		if (OpponentDeck.CurrentCard == null && context.Controller.SelectedAction != BattleController.MonsterAction.Megazone)
		{
			foreach (var other in OpponentDeck.Hand)
			{
				if (card != other)
				{
					var effect = card.GetComponent<EffectContainer>();
					var otherEffect = other.GetComponent<EffectContainer>();
					// Any other opponent hand card whose damage is below this card's damage plus
					// the threshold fails the check: with threshold 10 and own damage 20, a card
					// at 30 passes and one at 29 fails.
					if (effect.PlaySkill.CalculatedDamage + threshold > otherEffect.PlaySkill.CalculatedDamage)
					{
						return false;
					}
				}
			}

			return true;
		}

		return false;
	}

	private bool PlaySkillPlayedCard(GameContext context, GameObject card, Predicate<PlaySkillType> thisCardType, Predicate<PlaySkillType> otherCardType)
	{
		var otherCard = OpponentDeck.CurrentCard;
		if (otherCard != null)
		{
			var cardSkill = card.GetComponent<CardPopulator>();
			var otherCardSkill = otherCard.GetComponent<CardPopulator>();
			// Both sides must match: the candidate by the self predicate and the opponent's played
			// card by the other predicate.
			if (thisCardType(cardSkill.Card.PlaySkill.Type) && otherCardType(otherCardSkill.Card.PlaySkill.Type))
			{
				return true;
			}
		}

		return false;
	}

	private bool PlaySkillHandCheck(GameContext context, GameObject card, Predicate<PlaySkillType> thisCardType, Predicate<PlaySkillType> otherCardType)
	{
		if (OpponentDeck.CurrentCard == null)
		{
			var cardSkill = card.GetComponent<CardPopulator>();
			if (thisCardType(cardSkill.Card.PlaySkill.Type))
			{
				// Every card in the attack deck's hand must satisfy the other predicate, so an
				// empty hand passes.
				foreach (var otherHandCard in context.AttackDeck.Hand)
				{
					var otherCardPopulator = otherHandCard.GetComponent<CardPopulator>();
					if (!otherCardType(otherCardPopulator.Card.PlaySkill.Type))
					{
						return false;
					}
				}

				return true;
			}
		}

		return false;
	}

	private bool PlaySkillHandPartialCheck(GameContext context, GameObject card, Predicate<PlaySkillType> thisCardType, Predicate<PlaySkillType> otherCardType)
	{
		if (OpponentDeck.CurrentCard == null)
		{
			var cardSkill = card.GetComponent<CardPopulator>();
			if (thisCardType(cardSkill.Card.PlaySkill.Type))
			{
				var otherCardCount = 0;
				foreach (var otherHandCard in context.AttackDeck.Hand)
				{
					var otherCardPopulator = otherHandCard.GetComponent<CardPopulator>();
					if (otherCardType(otherCardPopulator.Card.PlaySkill.Type))
					{
						otherCardCount++;
					}
				}

				// Accepts one or two matching hand cards; zero, or three or more, fail.
				return otherCardCount > 0 && otherCardCount < 3;
			}
		}

		return false;
	}
}
