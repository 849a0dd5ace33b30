/*
 * Steps a soak test through the results screen. A call to DoResults starts a state machine that
 * Update advances each frame. It finds the Results object and its Animator, then taps Next through
 * any level-up panels while adding one to the runner's "MonsterLevels" counter per tap. Once the
 * results info state is idle, it taps the final Next and hands control back with
 * AdvanceCurrentTest. Unlike the battle reports helper, it has no timeout and waits in each state
 * as long as needed.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

using MelriLor.Core;

using MelriLor.Core.Storage;

namespace Test
{
	public class SoakTestDoResults : MonoBehaviour
	{
		private Animator m_rootController;

		private string m_resultsScreen = "Game/UI/Canvas/Scenes/Results";
		private string m_resultsNextButton = "Game/UI/Canvas/Scenes/Results/InfoBacking/ButtonNext";
		private string m_levelUpNextButton = "Game/UI/Canvas/Scenes/Results/LevelUpNEW/InfoBacking/ButtonNext";

		/// <summary>
		/// Animator layer index read for the level-up and idle states.
		/// </summary>
		private int m_resultsLayer = 1;
		private string m_idleState = "results_info_idle";
		private string m_levelUpSingleState = "results_levelup_info_single_idle";
		private string m_levelUpMultiState = "results_info_multi_idle";

		private State CurrentState { get; set; }

		private void Awake()
		{
			CurrentState = State.Idle;
		}

		public void DoResults()
		{
			// Add a counter for monster level up. This will be set in the current test.
			if (!PersistentObjectComponent<SoakTestRunner>.Instance.TestValues.ContainsKey("MonsterLevels"))
			{
				PersistentObjectComponent<SoakTestRunner>.Instance.TestValues.Add("MonsterLevels", 0);
			}

			GameObject results = GameObject.Find(m_resultsScreen);
			// The results screen may not be present yet. FindResults then looks it up again
			// anyway.
			if (results != null)
			{
				m_rootController = results.GetComponent<Animator>();
			}

			SetState(State.FindResults);
		}

		private void Update()
		{
			switch(CurrentState)
			{
				case State.FindResults:
					// Looks the screen up again each frame, so the Animator is found even when
					// DoResults ran before the screen existed.
					GameObject results = GameObject.Find(m_resultsScreen);
					if(results != null)
					{
						m_rootController = results.GetComponent<Animator>();
						SetState(State.LevelUpIdle);
					}
					break;

				case State.LevelUpIdle:
					AnimatorStateInfo state = m_rootController.GetCurrentAnimatorStateInfo(m_resultsLayer);
					// Either level-up idle state counts as one level, and the counter goes up only
					// when the Next button is found and tapped.
					if(state.IsName(m_levelUpSingleState) || state.IsName(m_levelUpMultiState))
					{
						GameObject next = GameObject.Find(m_levelUpNextButton);
						if(next != null)
						{
							int totalLevelsGained = (int)PersistentObjectComponent<SoakTestRunner>.Instance.TestValues["MonsterLevels"];
							PersistentObjectComponent<SoakTestRunner>.Instance.TestValues["MonsterLevels"] = totalLevelsGained + 1;
							ExecuteEvents.Execute<IPointerClickHandler>(next, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
						}
					}

					// The results screen can reach its idle state without any level-up, in which
					// case no level is counted.
					if(state.IsName(m_idleState))
					{
						SetState(State.ResultsIdle);
					}
					break;

				case State.ResultsIdle:
					if(m_rootController.GetCurrentAnimatorStateInfo(m_resultsLayer).IsName(m_idleState))
					{
						GameObject nextButton = GameObject.Find(m_resultsNextButton);
						if(nextButton != null)
						{
							// Switching to Idle first stops Update from tapping again on later
							// frames.
							SetState(State.Idle);
							ExecuteEvents.Execute<IPointerClickHandler>(nextButton, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
							PersistentObjectComponent<SoakTestRunner>.Instance.AdvanceCurrentTest();
						}
					}
					break;
			}
		}

		private void SetState(State state)
		{
			CurrentState = state;
			Debug.Log("DoResults.State = "+state);
		}

		private enum State
		{
			Idle,
			FindResults,
			LevelUpIdle,
			ResultsIdle,
		}
	}
}
