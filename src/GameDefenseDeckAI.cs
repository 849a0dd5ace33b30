/*
 * Registers the defender's condition checkers, including the Megazone Saviour/Provoke checks and
 * the two Switcheroo checks, and points the base logic at the attack deck as the opponent. Base
 * Awake must run first to create the dictionary, and each name may be added only once, since
 * Dictionary.Add throws on a duplicate key. Its SaviourLowHP watches the city's health rather than
 * the monster's and also weighs the element matchup against the opposing card.
 */
using System;
using Data;
using UnityEngine;

/// <summary>
/// AI for the defender computer player. Derived from GameDeckAI.
/// </summary>
public class GameDefenseDeckAI : GameDeckAI
{
	protected override void Awake()
	{
		base.Awake();

		// Combust
		AIConditionCheckers.Add("CombustImminentExplode", CombustImminentExplode);
		AIConditionCheckers.Add("CombustPossibleExplode", CombustPossibleExplode);

		// Saviour/Provoke
		AIConditionCheckers.Add("ProvokeMegazone", ProvokeMegazone);
		AIConditionCheckers.Add("SaviourMegazone", SaviourMegazone);
		AIConditionCheckers.Add("SaviourLowHP", SaviourLowHP);

		// Element check for three wins
		AIConditionCheckers.Add("ElementThreeWin", ElementThreeWin);
		AIConditionCheckers.Add("ElementChosenWin", ElementChosenWin);
		AIConditionCheckers.Add("ElementTwoWin", ElementTwoWin);
		AIConditionCheckers.Add("ElementOneWin", ElementOneWin);

		// Element check for losses
		AIConditionCheckers.Add("ElementOneLoss", ElementOneLoss);
		AIConditionCheckers.Add("ElementTwoLoss", ElementTwoLoss);
		AIConditionCheckers.Add("ElementChosenLoss", ElementChosenLoss);
		AIConditionCheckers.Add("ElementThreeLoss", ElementThreeLoss);

		// Base Power
		AIConditionCheckers.Add("BasePowerHighest", BasePowerHighest);
		AIConditionCheckers.Add("BasePowerLowest", BasePowerLowest);

		// Play Skill
		AIConditionCheckers.Add("PlaySkill", PlaySkill);

		// Hand Skill
		AIConditionCheckers.Add("HandSkillEmpty", HandSkillEmpty);
		AIConditionCheckers.Add("HandSkillAffectsOthers", HandSkillAffectsOthers);

		// DrainThief
		AIConditionCheckers.Add("DrainThiefPlayedCard", DrainThiefPlayedCard);
		AIConditionCheckers.Add("DrainThiefHandCheck", DrainThiefHandCheck);
		AIConditionCheckers.Add("DrainThiefHandPartialCheck", DrainThiefHandPartialCheck);

		// PoisonBlocker
		AIConditionCheckers.Add("PoisonBlockerPlayedCard", PoisonBlockerPlayedCard);
		AIConditionCheckers.Add("PoisonBlockerHandCheck", PoisonBlockerHandCheck);
		AIConditionCheckers.Add("PoisonBlockerHandPartialCheck", PoisonBlockerHandPartialCheck);

		// Both Switcheroo checkers take AISwitcherooDamageThreshold from the remote game config.
		AIConditionCheckers.Add("SwitcherooHandCheck", SwitcherooHandCheck);
		AIConditionCheckers.Add("SwitcherooPlayedCard", SwitcherooPlayedCard);
	}

	void Start()
	{
		// Set in Start, which runs after Awake, so checkers reading OpponentDeck need Start to
		// have run before SelectCard.
		OpponentDeck = GameContext.Instance.AttackDeck;
	}

	#region Condition checkers

	protected bool ProvokeMegazone(GameContext context, GameObject card)
	{
		// Scores only while the controller's selected action is Megazone; at other times the card
		// gets no points from this condition.
		if (context.Controller.SelectedAction == BattleController.MonsterAction.Megazone)
		{
			var skill = card.GetComponent<EffectContainer>().PlaySkill.Effect;
			// A card with no play skill effect counts as no match.
			if (skill != null && skill.EffectDefinition.Type == PlaySkillType.Provoke)
			{
				return true;
			}
		}

		return false;
	}

	protected bool SaviourMegazone(GameContext context, GameObject card)
	{
		if (context.Controller.SelectedAction == BattleController.MonsterAction.Megazone)
		{
			var skill = card.GetComponent<EffectContainer>().PlaySkill.Effect;
			if (skill != null && skill.EffectDefinition.Type == PlaySkillType.Saviour)
			{
				return true;
			}
		}

		return false;
	}

	protected bool SaviourLowHP(GameContext context, GameObject card)
	{
		var hp = context.City.GetComponent<HealthComponent>();
		// The bound is inclusive: 0.2 or 0.15 qualifies, and 0.25 does not.
		if (hp.Percentage <= 0.2f)
		{
			var skill = card.GetComponent<EffectContainer>().PlaySkill.Effect;
			if (skill != null && skill.EffectDefinition.Type == PlaySkillType.Saviour)
			{
				// Only play this card if its element does not lose to the opposing card's
				var otherCard = OpponentDeck.CurrentCard;
				// With no opposing card played yet, there is no matchup to lose, so the Saviour
				// card passes.
				if (otherCard != null)
				{
					var cardPopulator = card.GetComponent<CardPopulator>();
					var otherCardPopulator = otherCard.GetComponent<CardPopulator>();
					// Losing matchups are rejected; neutral and winning matchups pass.
					if (ElementLoses(cardPopulator.CardElement, otherCardPopulator.CardElement))
					{
						return false;
					}
				}

				return true;
			}
		}

		return false;
	}

	#endregion
}
