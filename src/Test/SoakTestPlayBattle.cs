/*
 * Plays battles automatically for a soak test. BeginBattleTest creates a card-choosing AI, sets up
 * counters in the runner's shared TestValues and switches to Battle. Update then follows the
 * BattleController each frame. It makes one card or Megazone choice per turn and finishes each
 * live interaction at a randomly chosen target accuracy. On a win or loss it tallies the result,
 * removes the AI and advances the runner's current test.
 */
using UnityEngine;

namespace Test
{
	public class SoakTestPlayBattle : MonoBehaviour
	{
		public bool UseMegazone = false;
		
		[System.Serializable]
		public struct AccuracyWeight
		{
			public float Accuracy;
			public float Weight;
		};
		
		/// <summary>
		/// Each entry pairs a target accuracy with the weight used when
		/// RandomiseInteractionAccuracy picks among them.
		/// </summary>
		public AccuracyWeight[] InteractionAccuracies;
		public bool InfiniteHealth = false;
		
		private float[] m_interactionWeights;
		private GameAttackDeckAI m_attackAI;
		
		private enum State
		{
			Idle,
			Battle,
			EndBattle
		}
		private State CurrentState { get; set; }
		
		/// <summary>
		/// Makes sure only one action is chosen in each MonsterSelectAction phase. It is cleared
		/// again at StartTurn.
		/// </summary>
		private bool CardSelected { get; set; }
		private float InteractionAccuracy { get; set; }
		private float TotalAccuracy { get; set; }
		private int AccuracyCount { get; set; }
		
		private void Awake()
		{
			CurrentState = State.Idle;
			TotalAccuracy = 0.0f;
			AccuracyCount = 0;
			
			// The weights are copied in the same order as the entries, so an index drawn from this
			// array picks InteractionAccuracies at that index.
			m_interactionWeights = new float[InteractionAccuracies.Length];
			for (int i = 0; i < InteractionAccuracies.Length; ++i)
			{
				m_interactionWeights[i] = InteractionAccuracies[i].Weight;
			}
		}
	
		public void BeginBattleTest()
		{
			GameObject go = new GameObject();
			go.transform.SetParent(transform, false);
			m_attackAI = go.AddComponent<GameAttackDeckAI>();
			
			// Counters are only added when missing, so they keep adding up across repeated battles
			// in one soak. BattleTurn is the exception: it is reset to zero for each battle below.
			SoakTestRunner run = SoakTestRunner.Instance;
			if (!run.TestValues.ContainsKey("BattleTurn"))
				run.TestValues.Add("BattleTurn", 0);
			if (!run.TestValues.ContainsKey("BattleWins"))
				run.TestValues.Add("BattleWins", 0);
			if (!run.TestValues.ContainsKey("BattleLosses"))
				run.TestValues.Add("BattleLosses", 0);
			if (!run.TestValues.ContainsKey("InteractionPerfects"))
				run.TestValues.Add("InteractionPerfects", 0);
			if (!run.TestValues.ContainsKey("InteractionAverage"))
				run.TestValues.Add("InteractionAverage", 0.0f);
			if (!run.TestValues.ContainsKey("MegazonesUsed"))
				run.TestValues.Add("MegazonesUsed", 0);
			if (!run.TestValues.ContainsKey("MonsterLevels"))
				run.TestValues.Add("MonsterLevels", 0);
			
			if (InfiniteHealth)
			{
				GameContext.Instance.Monster.GetComponent<HealthComponent>().MaxHealth = 99999;
				GameContext.Instance.City.GetComponent<HealthComponent>().MaxHealth = 99999;
			}
			
			SoakTestRunner.Instance.TestValues["BattleTurn"] = 0;
			
			CardSelected = false;
			RandomiseInteractionAccuracy();
			SetState(State.Battle);
		}
		
		private void Update()
		{
			switch(CurrentState)
			{
				// Battle polls the game's controller instead of receiving events, so each case can
				// run on many frames. Flags or state changes keep its effects from repeating.
				case State.Battle:
				{
					BattleController controller = GameContext.Instance.Controller;
					switch (controller.CurrentState)
					{
						case BattleController.State.StartTurn:
						{
							CardSelected = false;
						}
						break;
						case BattleController.State.MonsterSelectAction:
						{
							if (!CardSelected)
							{
								int turn = (int)SoakTestRunner.Instance.TestValues["BattleTurn"];
								SoakTestRunner.Instance.TestValues["BattleTurn"] = turn + 1;
								
								if (InfiniteHealth)
								{
									GameContext.Instance.Monster.GetComponent<HealthComponent>().Heal(99999);
									GameContext.Instance.Monster.GetComponent<HealthAnimationComponent>().Refresh();
									GameContext.Instance.City.GetComponent<HealthComponent>().Heal(99999);
									GameContext.Instance.City.GetComponent<HealthAnimationComponent>().Refresh();
								}
								
								if (UseMegazone && GameContext.Instance.MegazonePointManager.MegazoneButton.AllowTap)
								{
									Debug.Log("BattleSoak: Use Megazone");
									
									int mZones = (int)SoakTestRunner.Instance.TestValues["MegazonesUsed"];
									SoakTestRunner.Instance.TestValues["MegazonesUsed"] = mZones + 1;
									
									// Simulates a pointer click on the Megazone button through the
									// current EventSystem, so it behaves like a real tap.
									UnityEngine.EventSystems.ExecuteEvents.Execute<UnityEngine.EventSystems.IPointerClickHandler>(
										GameContext.Instance.MegazonePointManager.MegazoneButton.gameObject,
										new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current),
										UnityEngine.EventSystems.ExecuteEvents.pointerClickHandler);
								}
								else
								{
									Debug.Log("BattleSoak: Select Random Card");
									
									GameContext.Instance.AttackDeck.ChooseCard(
										m_attackAI.SelectCard(GameContext.Instance.AttackDeck.Hand));
								}
								
								RandomiseInteractionAccuracy();
								CardSelected = true;
							}
						}
						break;
						case BattleController.State.MonsterStartInteraction:
						{
							foreach (var obj in GameContext.Instance.InteractionsManager.InteractionObjects)
							{
								if (!obj.IsActive || obj.IsComplete)
								{
									continue;
								}
								
								if (obj is Tapping)
								{
									Debug.Log(string.Format("BattleSoak: Interaction with {0:P2} Accuracy", InteractionAccuracy));
									
									// Scales the tapping player along x to the target's x scale
									// times the accuracy. For example, a target scale of 1.0 and
									// an accuracy of 0.8 give 0.8, and the interaction is then
									// stopped at that size.
									obj.Player.transform.localScale = ((RectTransform)obj.Target.transform).localScale.SetX(
										((RectTransform)obj.Target.transform).localScale.x * InteractionAccuracy);
									
									obj.StopInput(true);
									RecordAccuracy();
									RandomiseInteractionAccuracy();
								}
								else
								{
									// Other interactions keep running until their measured
									// accuracy reaches the chosen target, and are then stopped.
									float accuracy = obj.CalculateAccuracy();
									if (accuracy >= InteractionAccuracy)
									{
										Debug.Log(string.Format("BattleSoak: Interaction with {0:P2} Accuracy", InteractionAccuracy));
										
										obj.StopInput(true);
										RecordAccuracy();
										RandomiseInteractionAccuracy();
									}
								}
							}
						}
						break;
						case BattleController.State.GameOverWin:
						{
							int wins = (int)SoakTestRunner.Instance.TestValues["BattleWins"];
							SoakTestRunner.Instance.TestValues["BattleWins"] = wins + 1;
							
							SetState(State.EndBattle);
						}
						break;
						case BattleController.State.GameOverLose:
						{
							int losses = (int)SoakTestRunner.Instance.TestValues["BattleLosses"];
							SoakTestRunner.Instance.TestValues["BattleLosses"] = losses + 1;
							
							SetState(State.EndBattle);
						}
						break;
					}
				}
				break;
				case State.EndBattle:
				{
					// Going to Idle first means this cleanup runs only once.
					SetState(State.Idle);
					DestroyObject(m_attackAI.gameObject);
					m_attackAI = null;
					
					SoakTestRunner.Instance.AdvanceCurrentTest();
				}
				break;
			}
		}
		
		private void SetState(State state)
		{
			CurrentState = state;
			Debug.Log("BattleSoak.State = " + state.ToString());
		}
		
		private void RandomiseInteractionAccuracy()
		{
			// Picks a new target after every card choice and every finished interaction, so each
			// one gets its own draw. Clamp01 limits a configured 1.2 to 1.
			int index = RandomUtility.WeightedRandom(m_interactionWeights);
			InteractionAccuracy = InteractionAccuracies[index].Accuracy;
			InteractionAccuracy = Mathf.Clamp01(InteractionAccuracy);
		}
		
		private void RecordAccuracy()
		{
			SoakTestRunner run = SoakTestRunner.Instance;
			
			// Counts a "perfect" when the game's own interaction result meets the mega threshold.
			if (GameContext.Instance.InteractionsManager.InteractionResult.Percentage >= 
				GameContext.Instance.InteractionsManager.MegaAccuracyThreshold)
			{
				run.TestValues["InteractionPerfects"] = (int)run.TestValues["InteractionPerfects"] + 1;
			}
			
			AccuracyCount++;
			TotalAccuracy += InteractionAccuracy;
			// The average is over the chosen targets, not the measured results. For example,
			// targets of 1.0 and 0.5 give 0.75.
			run.TestValues["InteractionAverage"] = TotalAccuracy / AccuracyCount;
		}
	}
}
