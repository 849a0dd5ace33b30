/*
 * Connects the game controller's game-over events to the results screen by calling
 * BattleResults.Initialise with true on a win and false on a loss, and loads the main menu on
 * request.
 */
using UnityEngine;

public class BattleUIFlowController : MonoBehaviour
{
	public GameObject Results;

	private void Start()
	{
		GameContext context = GameContext.Instance;
		// Without a GameContext no handlers are attached, and the results screen never
		// initialises.
		if (context != null)
		{
			context.Controller.OnGameOverWinEvent += OnGameOverWin;
			context.Controller.OnGameOverLoseEvent += OnGameOverLose;
		}
	}

	private void OnGameOverWin()
	{
		Results.GetComponent<BattleResults>().Initialise(true);
	}

	private void OnGameOverLose()
	{
		Results.GetComponent<BattleResults>().Initialise(false);
	}

	public void ExitToMainMenu()
	{
		SceneLoaderMemory.LoadMainMenuScreen();
	}
}
