/*
 * Drives the battle reports screen for a soak test. A call to ClearBattleReports starts a state
 * machine that Update steps through frame by frame. First it waits for the screen's idle
 * animation, then for the loading wheel to go away, then it taps Collect or, failing that, Back.
 * It tracks city levels gained into the runner's shared "CityLevels" counter, and it hands control
 * back with AdvanceCurrentTest when it finishes or gives up.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

using MelriLor.Core.Storage;

namespace Test
{
	public class SoakTestClearBattleReports : MonoBehaviour
	{
		private int m_previousLevel;
		private string m_idleState = "battlereports_idle";
		private string m_battleReportsCollectButton = "UIRoot/Canvas/Scenes/BattleReports/Buttons/ButtonCollect";
		private string m_battleReportsBackButton = "UIRoot/Canvas/Scenes/BattleReports/Buttons/ButtonBack";
		private string m_battleReportsLoading = "UIRoot/Canvas/Scenes/BattleReports/LoadingWheel";

		private State CurrentState { get; set; }
		private float Delay { get; set; }

		private void Awake()
		{
			CurrentState = State.Idle;
			Delay = 0.0f;
		}

		public void ClearBattleReports()
		{
			// Add a counter for city level up. This will be set in the current test.
			if (!PersistentObjectComponent<SoakTestRunner>.Instance.TestValues.ContainsKey("CityLevels"))
			{
				PersistentObjectComponent<SoakTestRunner>.Instance.TestValues.Add("CityLevels", 0);
			}

			// Snapshot used to work out how many city levels the collect gains.
			m_previousLevel = Profile.PlayerProfile.City.Level;

			SetState(State.WaitForScreen);
		}

		private void Update()
		{
			switch(CurrentState)
			{
				case State.WaitForScreen:
					// Delay was set to 0.5 by SetState, so the screen has half a second to reach
					// its idle state.
					if(Delay > 0)
					{
						Delay -= Time.deltaTime;
						GameObject root = GameObject.FindGameObjectWithTag("UIRoot");
						if(root != null)
						{
							Animator rootState = root.GetComponent<Animator>();
							if(rootState.GetCurrentAnimatorStateInfo(0).IsName(m_idleState))
							{
								SetState(State.DelayForMessages);
							}
						}
					}
					else
					{
						// Gives up if the screen never went idle, and lets the test move on
						// anyway.
						SetState(State.Idle);
						PersistentObjectComponent<SoakTestRunner>.Instance.AdvanceCurrentTest();
					}
					break;

				case State.DelayForMessages:
					if(Delay > 0)
					{
						Delay -= Time.deltaTime;
					}
					else
					{
						GameObject loading = GameObject.Find(m_battleReportsLoading);
						// GameObject.Find only returns active objects, so this waits until the
						// loading wheel is hidden or gone.
						if(loading == null)
						{
							SetState(State.CheckReports);
						}
					}
					break;

				case State.CheckReports:
					GameObject collect = GameObject.Find(m_battleReportsCollectButton);
					if(collect != null)
					{
						ExecuteEvents.Execute<IPointerClickHandler>(collect, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);

						if(Profile.PlayerProfile.City.Level > m_previousLevel)
						{
							// For example, a snapshot of 4 and a current level of 6 adds 2 to the
							// total and moves the snapshot to 6.
							int levelsGained = Profile.PlayerProfile.City.Level - m_previousLevel;
							m_previousLevel += levelsGained;
							int totalLevelsGained = (int)PersistentObjectComponent<SoakTestRunner>.Instance.TestValues["CityLevels"];
							PersistentObjectComponent<SoakTestRunner>.Instance.TestValues["CityLevels"] = totalLevelsGained + levelsGained;
						}

						SetState(State.Idle);
						PersistentObjectComponent<SoakTestRunner>.Instance.AdvanceCurrentTest();
					}
					else
					{
						// With neither button found, this state retries on the next frame.
						GameObject back = GameObject.Find(m_battleReportsBackButton);
						if(back != null)
						{
							ExecuteEvents.Execute<IPointerClickHandler>(back, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
							SetState(State.Idle);
							PersistentObjectComponent<SoakTestRunner>.Instance.AdvanceCurrentTest();
						}
					}
					break;
			}
		}

		private void SetState(State state)
		{
			CurrentState = state;
			// Every state change restarts the half-second timer that WaitForScreen and
			// DelayForMessages both use.
			Delay = 0.5f;
			Debug.Log("ClearBattleReports.State = "+state);
		}

		private enum State
		{
			Idle,
			WaitForScreen,
			DelayForMessages,
			CheckReports,
		}
	}
}
