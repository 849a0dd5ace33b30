/*
 * Shows the game-over screen with either win or lose text when the game controller raises its
 * events. Start hides the screen, and the events are subscribed only when a GameContext exists.
 * Continue loads the main menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class HUDResultsHandler : MonoBehaviour
{
	public GameObject Screen;
	public Text WinText;
	public Text LoseText;

	void Start ()
	{
		GameContext gameContext = GameContext.Instance;
		if (gameContext != null)
		{
			gameContext.Controller.OnGameOverWinEvent += OnGameOverWin;
			gameContext.Controller.OnGameOverLoseEvent += OnGameOverLose;
		}

		Screen.SetActive(false);
	}

	private void OnGameOverWin()
	{
		Screen.SetActive(true);
		WinText.gameObject.SetActive(true);
		LoseText.gameObject.SetActive(false);
	}

	private void OnGameOverLose()
	{
		Screen.SetActive(true);
		WinText.gameObject.SetActive(false);
		LoseText.gameObject.SetActive(true);
	}

	public void OnContinueClicked()
	{
		SceneLoaderMemory.LoadMainMenuScreen();
	}
}
