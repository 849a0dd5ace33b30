using UnityEngine;

public class MonsterHubMonsterDisplay : MonoBehaviour
{
	/// <summary>
	/// Kind of risky singleton, but there will only ever be one
	/// of these at a time.
	/// </summary>
	public static MonsterHubMonsterDisplay Instance
	{
		get;
		private set;
	}

	/// <summary>
	/// The last enabled display becomes Instance; it is never cleared on disable.
	/// </summary>
	private void OnEnable()
	{
		Instance = this;
	}

	public void Show()
	{
		// Child states are left alone while the display itself is inactive.
		if (gameObject.activeInHierarchy)
		{
			foreach (Transform child in transform)
			{
				child.gameObject.SetActive(true);
			}
		}
	}

	public void Hide()
	{
		if (gameObject.activeInHierarchy)
		{
			foreach (Transform child in transform)
			{
				child.gameObject.SetActive(false);
			}
		}
	}
}
