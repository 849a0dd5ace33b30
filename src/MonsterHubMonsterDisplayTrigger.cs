/*
 * Hides the monster hub display's children while this object is enabled and shows them again when
 * it is disabled.
 */
using UnityEngine;

public class MonsterHubMonsterDisplayTrigger : MonoBehaviour
{
	private void OnEnable()
	{
		var instance = MonsterHubMonsterDisplay.Instance;
		if (instance) instance.Hide();
	}

	private void OnDisable()
	{
		var instance = MonsterHubMonsterDisplay.Instance;
		if (instance) instance.Show();
	}
}
