/*
 * Handles a tap on the megazone button, acting only while the battle controller is in
 * MonsterSelectAction and no card has been chosen.
 */
using UnityEngine;

public class MegazoneButtonTrigger : MonoBehaviour
{
    public MegazonePointManager MegazonePointManager;

    public void OnClick()
    {
        GameContext gameContext = GameContext.Instance;
        BattleController controller = gameContext.Controller;

        GameAttackDeck deck = gameContext.AttackDeck;

        if (controller.CurrentState != BattleController.State.MonsterSelectAction ||
            deck.CardChosen)
        {
            return;
        }

        PersistentObjectComponent<AudioManager>.Instance.PlaySFX("BattleAudio:SFX/Battle/Interactions/Mega");

        // Choosing a null card marks a choice as made, so the CardChosen check then blocks
        // repeated taps.
        deck.ChooseCard(null);
        MegazonePointManager.OnMegazonePointsButtonClicked();
    }
}
