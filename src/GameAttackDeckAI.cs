/*
 * Registers the attacker's condition checkers by name on top of the base set, points the base
 * logic at the defense deck as the opponent, and adds a low-health check on the monster. Base
 * Awake must run first because it creates the dictionary these Add calls fill, and each name can
 * be added only once, since Dictionary.Add throws on a duplicate key. The names are the strings
 * that the remote AI configurations refer to in CheckCondition.
 */
using System;
using Data;
using UnityEngine;

/// <summary>
/// AI for the attacker computer player. Derived from GameDeckAI.
/// </summary>
public class GameAttackDeckAI : GameDeckAI
{
	#region Unity lifecycle

	protected override void Awake()
	{
		base.Awake();

		// Combust
		AIConditionCheckers.Add("CombustImminentExplode", CombustImminentExplode);
		AIConditionCheckers.Add("CombustPossibleExplode", CombustPossibleExplode);

		// Saviour/Provoke
		AIConditionCheckers.Add("ProvokeMegazone", StubConditionChecker);
		AIConditionCheckers.Add("SaviourMegazone", StubConditionChecker);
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
	}

	/// <summary>
	/// Runs after Awake, so OpponentDeck stays null until Start; the element and play-skill
	/// checkers that read it need Start to have run before SelectCard.
	/// </summary>
	void Start()
	{
		OpponentDeck = GameContext.Instance.DefenseDeck;
	}

	#endregion

	#region Condition checkers

	protected bool SaviourLowHP(GameContext context, GameObject card)
	{
		var hp = context.Monster.GetComponent<HealthComponent>();
		// The bound is inclusive: a Percentage of 0.2 or 0.15 qualifies and 0.21 does not.
		if (hp.Percentage <= 0.2f)
		{
			var skill = card.GetComponent<EffectContainer>().PlaySkill.Effect;
			// A card without a play skill effect counts as no match.
			if (skill != null && skill.EffectDefinition.Type == PlaySkillType.Saviour)
			{
				return true;
			}
		}

		return false;
	}

	#endregion
}
