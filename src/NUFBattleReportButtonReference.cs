/*
 * Holds the battle report collect button and sets its enabled and interactable states together;
 * does nothing while the button is unassigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class NUFBattleReportButtonReference : MonoBehaviour
{
	public Button CollectButton;
	
	public void SetEnabled( bool enabled )
	{
		if (CollectButton != null)
		{
			CollectButton.enabled = enabled;
			CollectButton.interactable = enabled;
		}
	}
}
