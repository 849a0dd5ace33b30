/*
 * Configures a tutorial battle from the settings asset held by the settings manager, and routes
 * tutorial step advances to the matching step definitions. Awake registers the component in the
 * game context. Start, when settings are present, applies their values to the monster, the city,
 * the defense AI and the managers, and subscribes to game over. Initialise can swap the turn order
 * to match the configured first turn. Advance, game over and token events find the definition
 * whose step equals the profile's current step and advance it, and OnDestroy unregisters and
 * clears the loaded settings.
 */
using UnityEngine;
using Data;

public class NUFBattleFlowController : NUFFlowController
{
	/// <summary>
	/// Searched in array order; the first definition whose NUFStep matches the step handles it, and
	/// any later match is never reached.
	/// </summary>
	public NUFBattleStepDefinition[] Definitions;
	public NUFDefenseDeckAI DefenseDeckAI;
	public GameObject EndOfBattleButton;

	// Private Functions

	void Awake()
	{
		// Register Self
		GameContext.Instance.NUFController = this;
	}

	void Start()
	{
		// Ensure we have a valid settings object
		NUFBattleSettings settings = NUFBattleSettingsManager.Instance.BattleSettings;
		// Null when no tutorial battle was loaded; then none of the values below are applied and
		// OnGameOverEvent is not subscribed by this component.
		if (settings == null)
		{
			return;
		}

		// Apply difficulty /////////////////////////////////////////////////
		GameContext context = GameContext.Instance;
		context.Controller.OnGameOverEvent += OnGameOverEvent;

		// Interaction Buff
		BuffList monsterBuffs = context.Monster.GetComponent<BuffList>();
		// The multiplier is set only if the monster carries an InteractionBuff.
		var interactionBuff = monsterBuffs.Get<InteractionBuff>();
		if (interactionBuff != null)
		{
			interactionBuff.Multiplier = settings.InteractionBuffMultiplier;
		}

		// AI
		context.DefenseDeck.AI = DefenseDeckAI;

		// City Health
		var cityHealth = context.City.GetComponent<HealthComponent>();
		cityHealth.MaxHealth = settings.CityHealth;
		cityHealth.CurrentHealth = settings.CityHealth;
		cityHealth.Animator.Refresh();

		// Rarity Buffs
		var cityBuffs = context.City.GetComponent<BuffList>();
		var rarityBuffs = cityBuffs.GetAll<RarityBuff>();
		foreach (var buff in rarityBuffs)
		{
			// Each rarity buff on the city takes its multiplier from the matching setting; a buff
			// with any other rarity keeps its current multiplier.
			switch (buff.Rarity)
			{
			case CardRarity.Bronze:
				buff.Multiplier = settings.BronzeRarityMultiplier;
				break;
			case CardRarity.Silver:
				buff.Multiplier = settings.SilverRarityMultiplier;
				break;
			case CardRarity.Gold:
				buff.Multiplier = settings.GoldRarityMultiplier;
				break;
			case CardRarity.Diamond:
				buff.Multiplier = settings.DiamondRarityMultiplier;
				break;
			default:
				break;
			}
		}

		// Criticals
		if (!settings.AllowCriticals)
		{
			// Criticals and megazone are only ever disabled here, never enabled, so settings
			// cannot turn on a manager that starts off.
			context.CriticalHitManager.Enabled = false;
		}

		if (!settings.AllowMegazone)
		{
			context.MegazonePointManager.Enabled = false;
		}

		context.InteractionsManager.InteractionToggle.SetActive(false);
	}

	void OnDestroy()
	{
		GameContext ctx = GameContext.Instance;
		if (ctx != null)
		{
			ctx.NUFController = null;
		}
		// The settings are cleared on destroy even when the game context is already gone.
		NUFBattleSettingsManager.Instance.ExitBattle();
	}

	// Public Functions
	public void Initialise()
	{
		// Ensure we have a valid settings object
		NUFBattleSettings settings = NUFBattleSettingsManager.Instance.BattleSettings;
		if (settings == null)
		{
			return;
		}

		// Turn Swap
		GameContext context = GameContext.Instance;
		TurnController turnController = context.Controller.TurnController;
		// Swap runs only when the current order differs from the configured one; e.g.
		// monster-first with FirstTurn City swaps once, while a matching order is left alone.
		if (turnController.IsMonsterFirst && settings.FirstTurn == TurnController.Turn.City)
		{
			turnController.Swap();
		}
		else if (turnController.IsCityFirst && settings.FirstTurn == TurnController.Turn.Monster)
		{
			turnController.Swap();
		}
	}

	public override void Advance(Profile.ProfileNUF.NUFStep previousStep, Profile.ProfileNUF.NUFStep currentStep, GameObject caller)
	{
		// The end-of-battle button skips popup hiding and the same-battle-state check, and
		// advances whichever definition matches the profile's current step through OnStateChanged.
		if (caller == EndOfBattleButton)
		{
			OnStateChanged();
			return;
		}

		// Hide popup
		var popup = caller.GetComponentInParent<NUFPopup>();
		if (popup != null)
		{
			popup.Hide();
		}

		// Only the first definition for currentStep is considered; previousStep is not used here.
		foreach (var definition in Definitions)
		{
			if (definition.NUFStep == currentStep)
			{
				definition.AdvanceIfSameBattleState(this);
				return;
			}
		}
	}

	/// <summary>
	/// Returns the matching definition's IsBlocking after advancing it, or false when no definition
	/// covers the current step.
	/// </summary>
	public bool OnStateChanged()
	{
		Profile.ProfileNUF.NUFStep currentStep = Profile.PlayerProfile.NUF.CurrentStep;
		foreach (var definition in Definitions)
		{
			if (definition.NUFStep == currentStep)
			{
				definition.Advance(this);
				return definition.IsBlocking;
			}
		}

		return false;
	}

	void OnGameOverEvent()
	{
		// Game over only advances the flow during the two battle steps and is ignored at any other
		// step.
		switch (Profile.PlayerProfile.NUF.CurrentStep)
		{
		case Profile.ProfileNUF.NUFStep.FirstBattle:
		case Profile.ProfileNUF.NUFStep.SecondBattle:
		{
			OnStateChanged();
		}
		break;
		default:
			break;
		}
	}

	public void OnTokensAdded()
	{
		// Added tokens only advance the flow during the two battle-result steps.
		switch (Profile.PlayerProfile.NUF.CurrentStep)
		{
		case Profile.ProfileNUF.NUFStep.FirstBattleResults:
		case Profile.ProfileNUF.NUFStep.SecondBattleResults:
		{
			OnStateChanged();
		}
		break;
		default:
			break;
		}
	}
}
