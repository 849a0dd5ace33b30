/*
 * Picks the default or the results exit buttons from CameFromResults when enabled. If the panel
 * was opened from results, disabling it fires the cardstore.enter trigger and clears the flag, so
 * the next opening shows the default buttons.
 */
using UnityEngine;

public class ShowLeaderboardExitButtons : MonoBehaviour
{
    public GameObject ExitButtonsDefault;
    public GameObject ExitButtonsResults;

    [HideInInspector]
    public bool CameFromResults;

    public void OnEnable()
    {
        if (CameFromResults)
        {
            ExitButtonsDefault.SetActive(false);
            ExitButtonsResults.SetActive(true);
        }
        else
        {
            ExitButtonsDefault.SetActive(true);
            ExitButtonsResults.SetActive(false);
        }
    }

    public void OnDisable()
    {
        if (CameFromResults)
        { 
            GetComponent<ButtonTrigger>().SetTrigger("cardstore.enter");
            CameFromResults = false;
        }
    }
}
