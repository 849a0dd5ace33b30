/*
 * Clears the current match, then loads the battle screen.
 */
using UnityEngine;

public class DebugFightOwnDeck : MonoBehaviour
{
	public void OnClick()
	{
		PersistentObjectComponent<CurrentMatch>.Instance.ClearCurrentMatch();
		SceneLoaderMemory.LoadBattleScreen();
	}
}
