using UnityEngine;

/// <summary>
/// this scripts is the root of the leaderboard screen gameObject.
/// As a UI Animation entry point, it adds the ability for buttons attached to the
/// UI Root node to hit this script's public functions.
/// Used to coordinate all leaderboard interface elements.
/// </summary>
public class LeaderboardsScreen : MonoBehaviour
{
	public TopRankedPlayersPopulator TopRankedPlayersPopulator;
	public LeaderboardsPopulator LeaderboardsPopulator;
	public GameObject LoadingSpinner;

	/// <summary>
	/// Per-populator progress; both start at None.
	/// </summary>
	private enum State
	{
		None,
		Loading,
		Finished
	}

	private State TopRankedPlayersPopulatorState { get; set; }
	private State LeaderboardsPopulatorState { get; set; }

	public void OnTopRankedPlayersPopulatorStarted()
	{
		TopRankedPlayersPopulatorState = State.Loading;
		CheckPopulatorStarted();
	}

	public void OnLeaderboardsPopulatorStarted()
	{
		LeaderboardsPopulatorState = State.Loading;
		CheckPopulatorStarted();
	}

	/// <summary>
	/// Either populator loading is enough to show the shared spinner.
	/// </summary>
	private void CheckPopulatorStarted()
	{
		if (TopRankedPlayersPopulatorState == State.Loading ||
			LeaderboardsPopulatorState == State.Loading)
		{
			if (LoadingSpinner != null)
			{
				LoadingSpinner.SetActive(true);
				LoadingSpinner.GetComponent<Animator>().Play("loading_wheel_anim");
			}
		}
	}

	public void OnTopRankedPlayersPopulatorFinished()
	{
		TopRankedPlayersPopulatorState = State.Finished;
		CheckPopulatorFinished();
	}

	public void OnLeaderboardsPopulatorFinished()
	{
		LeaderboardsPopulatorState = State.Finished;
		CheckPopulatorFinished();
	}

	public void DoLeaderboardsShare()
	{
		SocialShare.ShareLeaderboard();
	}

	/// <summary>
	/// Rows are built only after both populators report Finished, so the two lists appear together.
	/// </summary>
	private void CheckPopulatorFinished()
	{
		if (TopRankedPlayersPopulatorState == State.Finished &&
			LeaderboardsPopulatorState == State.Finished)
		{
			if (LoadingSpinner != null)
			{
				LoadingSpinner.GetComponent<Animator>().StopPlayback();
				LoadingSpinner.SetActive(false);
			}

			TopRankedPlayersPopulator.Populate();
			LeaderboardsPopulator.Populate();
		}
	}

	/// <summary>
	/// Runs the rate prompt, then the ad interstitial, then the exit animation, each step waiting
	/// for the previous to finish.
	/// </summary>
	public void GateExitFromLeaderboard()
	{
		UITaskMachine uiTaskMachine = new UITaskMachine();

		UITask rateGameScreenTask = new RateGameScreenTask();
		UITask playhavenScreenTask = new PlayhavenScreenTask();
		UITask backInterfaceTask = new UITask(() => { ExitLeaderboard(); });

		uiTaskMachine.AddTasks(new UITask[] { rateGameScreenTask, playhavenScreenTask, backInterfaceTask });

		uiTaskMachine.LinkTask(rateGameScreenTask, playhavenScreenTask, playhavenScreenTask);
		uiTaskMachine.LinkTask(playhavenScreenTask, backInterfaceTask, backInterfaceTask);

		// Begins with the first added task, the rate prompt.
		uiTaskMachine.Begin(null);
	}

	private void ExitLeaderboard()
	{
		GameObject uiRoot = GameObject.FindGameObjectWithTag("UIRoot");
		if (uiRoot)
		{
			Animator animator = uiRoot.GetComponent<Animator>();
			// Both triggers are set on the same UIRoot animator, so its state machine must define
			// these names.
			animator.SetTrigger("leaderboard.exit_screen");
			animator.SetTrigger("cityhub.enter");
		}
	}

	public class PlayhavenScreenTask : UITask
	{
		public override void Start(UITaskMachine runner)
		{
			base.Start(runner);

			bool completedFirstMatch = Profile.PlayerProfile.NUF.NUFEvents[Profile.ProfileNUF.NUFEvent.TeachBattleReport];

			// show the interstitial only if the player has completed their first match (i.e. is not brand new)
			// also, ensure that the parameter refers to an actual placement ID
			if ((!completedFirstMatch) ||
				(!PersistentObjectComponent<AdvertisingManager>.Instance.ShowPlayhavenSlot(1, () => { Complete(); })))
			{
				// if the slot can't be shown, just complete the task
				Complete();
			}
		}

		private void Complete()
		{
			CurrentState = State.Finished;
		}
	}

	public class RateGameScreenTask : UITask
	{
		public override void Start(UITaskMachine runner)
		{
			base.Start(runner);
			RateGameUpsell.Show(() =>
			{
				CurrentState = State.Finished;
			});
		}
	}
}
