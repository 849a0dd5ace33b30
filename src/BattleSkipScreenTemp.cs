/*
 * Ends a battle without playing it: clears the temporary rewards, reports the outcome to
 * MatchResults and shows the skip-results screen.
 */
using UnityEngine;

public class BattleSkipScreenTemp : MonoBehaviour
{
	public GameObject BattleSkipResultsScreen;

	public void FinishBattle(bool win)
	{
		PersistentObjectComponent<TemporaryRewards>.Instance.ClearRewards();

		PersistentObjectComponent<MatchResults>.Instance.FinishMatch(win);

		BattleSkipResultsScreen.SetActive(true);
	}
}
