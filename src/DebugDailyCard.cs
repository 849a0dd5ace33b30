/*
 * Copies a debug toggle's state into the daily card manager's test flag and refreshes it.
 */
using UnityEngine;

public class DebugDailyCard : MonoBehaviour
{
	public void OnToggleChange(bool toggleChanged)
	{
		PersistentObjectComponent<DailyCardManager>.Instance.TestEnabled = (ObfuscatedBool) toggleChanged;
		PersistentObjectComponent<DailyCardManager>.Instance.Refresh();
	}
}
