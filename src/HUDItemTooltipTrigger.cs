/*
 * Shows an item tooltip through the HUD's tooltip manager while held during MonsterSelectAction
 * with no card chosen, and removes it on release; CurrentTooltip keeps repeated holds from
 * stacking tooltips.
 */
using UnityEngine;

public class HUDItemTooltipTrigger : MonoBehaviour
{
    public Transform Locator;

    public GameObject TooltipTemplate;

    GameObject CurrentTooltip { get; set; }

    public void OnHeld()
    {
        GameContext gameContext = GameContext.Instance;
        BattleController battleController = gameContext.Controller;
        GameAttackDeck attackDeck = gameContext.AttackDeck;

        if (battleController.CurrentState != BattleController.State.MonsterSelectAction || attackDeck.CardChosen) return;

        if(CurrentTooltip == null)
        {
            CurrentTooltip = gameContext.HUD.Tooltips.CreateTooltip(TooltipTemplate, Locator);
        }
    }

    public void OnReleased()
    {
        // Release ignores the battle state, so a tooltip opened earlier is still removed.
        if(CurrentTooltip != null)
        {
            GameContext.Instance.HUD.Tooltips.RemoveTooltip(CurrentTooltip);
            CurrentTooltip = null;
        }
    }
}
