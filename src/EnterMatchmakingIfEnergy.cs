/*
 * Shows the energy cost of one battle and, on click, spends that energy to move from the
 * multiplayer hub to matchmaking; when Spend returns false, the player is sent to the energy store
 * instead.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnterMatchmakingIfEnergy : MonoBehaviour
{
    public Text EnergyCost;
    public GameObject MultiplayerHub;
    public NUFButtonTrigger NUFButtonTrigger;

    public void OnEnable()
    {
        EnergyCost.text = PersistentObjectComponent<RemoteConfigManager>.Instance.ConfigGame.Energy_Cost_Single_Battle.ToString();
    }

    public void OnClick()
    {
        ButtonTrigger buttonTrigger = MultiplayerHub.GetComponent<ButtonTrigger>();

        // The configured cost is cast to int for Spend. Energy spent here is handed back by
        // MatchMakingPopulator's RefundCost if matchmaking fails.
        if (Profile.PlayerProfile.Energy.Spend((int)PersistentObjectComponent<RemoteConfigManager>.Instance.ConfigGame.Energy_Cost_Single_Battle))
        {
            GoToMatchMaking(buttonTrigger);
        }
        else
        {
            AnalyticsManager.OnEnergyStoreEnter("EnterMatchmakingCost");
            buttonTrigger.SetTrigger("energystore.enter");
        }
    }

    void GoToMatchMaking(ButtonTrigger buttonTrigger)
    {
        AnalyticsManager.OnMatchMakingEnter();
        buttonTrigger.SetTrigger("multiplayerhub.exit_screen");
        buttonTrigger.SetTrigger("matchmaking.enter");
        MultiplayerHub.GetComponent<ClearNewCardsTrigger>().ClearNewCards();
    }

}
