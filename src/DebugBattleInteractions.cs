/*
 * Forces a perfect interaction result while the Toggle is on, by setting an override whose
 * percentage is 1. When the toggle is off, the override is cleared to null.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Toggle))]
public class DebugBattleInteractions : MonoBehaviour
{
	public InteractionsManager InteractionsManager;
	
	public void SetAlwaysPerfectInteractions(bool enabled)
	{
		if (InteractionsManager != null)
		{
			var toggle = GetComponent<Toggle>();

			if (toggle.isOn == true)
			{
				InteractionsManager.InteractionResultOverride = new InteractionResult();
				InteractionsManager.InteractionResultOverride.Percentage = 1.0f;
			}
			else
			{
				InteractionsManager.InteractionResultOverride = null;
			}
		}
	}
}
