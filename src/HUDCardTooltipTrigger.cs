/*
 * Opens a card tooltip while the card is held during action selection and closes it on release,
 * choosing the boost multiplier by the card's deck and using the HUDCardTooltip found on that
 * deck.
 */
using UnityEngine;

public class HUDCardTooltipTrigger : MonoBehaviour
{
    public CardPopulator Populator;

    public Transform Locator;

    public GameDeck Deck { get; set; }

    GameObject CurrentTooltip { get; set; }

    public void OnHeld()
    {
        GameContext gameContext = GameContext.Instance;
        BattleController battleController = gameContext.Controller;
        GameAttackDeck attackDeck = gameContext.AttackDeck;

        // No tooltip outside MonsterSelectAction or once a card has been chosen.
        if (battleController.CurrentState != BattleController.State.MonsterSelectAction || attackDeck.CardChosen) return;

        if(CurrentTooltip == null)
        {
            float multiplier = 1f;

            // Attack-deck cards use the monster's element multiplier; any other deck uses the
            // city's rarity multiplier.
            if(Deck == attackDeck)
            {
                multiplier = gameContext.Monster.Monster.ElementMultiplier(Populator.CardElement);
            }
            else
            {
                multiplier = gameContext.City.RarityMultiplier(Populator.Card.Rarity);
            }

            BattleEffect battleEffect = (GetComponent<EffectContainer>().PlaySkill);
            // Buffed when the base multipliers multiply to more than 1, e.g. 1.5 × 0.8 = 1.2.
            bool buffed = Utilities.Product(battleEffect.BaseMultipliers) > 1f;
            CurrentTooltip = Deck.GetComponent<HUDCardTooltip>().ShowTooltip(Locator, Populator.Card, multiplier, buffed);
        }
    }

    public void OnReleased()
    {
        if(CurrentTooltip != null)
        {
            Deck.GetComponent<HUDCardTooltip>().RemoveTooltip(CurrentTooltip);
            CurrentTooltip = null;
        }
    }
}
