/*
 * Deactivates each listed object when the game controller raises its game-over event. The handler
 * is attached in Start and removed on destroy while GameContext still exists.
 */
using UnityEngine;

public class HideOnGameOver : MonoBehaviour
{
	public GameObject[] Objects;

	private void Start()
	{
		GameContext.Instance.Controller.OnGameOverEvent += OnGameOver;
	}

	private void OnDestroy()
	{
		GameContext context = GameContext.Instance;
		if (context != null)
		{
			context.Controller.OnGameOverEvent -= OnGameOver;
		}
	}

	private void OnGameOver()
	{
		foreach (GameObject obj in Objects)
		{
			obj.SetActive(false);
		}
	}
	
}
