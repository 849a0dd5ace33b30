/*
 * Base class for the interaction minigames, driven in a fixed order. StartInteraction stores the
 * manager and interaction and calls Initialise. The intro animation event then calls StartInput,
 * which enables the target and sets IsActive, and the subclass Update loops run only while it is
 * set. StopInput ends the round once, stores Accuracy and reports it through AnimEvents. MaxTime
 * and SpeedMultiplier adjust the asset's timing by the monster's InteractionBuff.
 */
using UnityEngine;

public abstract class InteractionComponent : MonoBehaviour 
{
	public InteractionAnimEvents AnimEvents;
	public InteractionTarget Target;

	public GameObject Player;
	public Transform FeedbackLocator;

	public InteractionsManager InteractionsManager { get; private set; }
	public Interaction Interaction { get; private set; }

	public float Accuracy { get; protected set; }
	public bool IsActive { get; protected set; }
	public bool IsComplete { get; protected set; }

	public GameObject InstructionsText;

	protected abstract void Initialise();
	protected abstract void OnInputStarted();
	public abstract float CalculateAccuracy();

	private void Awake()
	{
		IsActive = false;
		IsComplete = false;
	}

	public void StartInteraction(InteractionsManager manager, Interaction interaction)
	{
		InteractionsManager = manager;
		Interaction = interaction;
		Initialise();
	}

	/// <summary>
	/// Ends the round as a failure, so an active interaction reports accuracy 0; if input never
	/// started, nothing happens.
	/// </summary>
	public void StopInteraction()
	{
		StopInput(false);
	}

	public void StartInput()
	{	
		Target.enabled = true;
		IsActive = true;

		OnInputStarted();
	}

	/// <summary>
	/// The IsActive guard turns repeated calls into no-ops, so the completion event fires at most
	/// once per StartInput. Accuracy is set before AnimEvents.OnInteractionCompleted reads it.
	/// </summary>
	public void StopInput(bool inputSuccessful)
	{
		if (IsActive == true)
		{
			Target.enabled = false;
			OnInputStopped(inputSuccessful);
			IsActive = false;
			IsComplete = true;
			AnimEvents.OnInteractionCompleted(Accuracy);
		}
	}

	/// <summary>
	/// Unsuccessful input scores 0 without calling CalculateAccuracy.
	/// </summary>
	protected void OnInputStopped(bool inputSuccessful)
	{
		float accuracy = 0f;

		if (inputSuccessful)
		{
			accuracy = CalculateAccuracy();
		}

		Accuracy = accuracy;
	}
	
	/// <summary>
	/// Example: a Time of 2 with a buff TimeMultiplier of 1.5 gives 3 seconds. Provoke
	/// interactions, a missing monster or a missing buff all use Time unchanged.
	/// </summary>
	protected float MaxTime
    {
		get
		{
			GameMonster monster = GameContext.Instance.Monster;
			bool isMonsterAvailable = (monster != null);
			
			if (Interaction.InteractionParams.Difficulty != Data.Difficulty.Provoke && isMonsterAvailable)
			{
				BuffList buffList = monster.GetComponent<BuffList>();
				
				InteractionBuff interactionBuff = buffList.Get<InteractionBuff>();
				if (interactionBuff != null)
				{
					return (interactionBuff.TimeMultiplier * Interaction.InteractionParams.Data.Time);
				}
			}
			
			return Interaction.InteractionParams.Data.Time;
		}
	}

	/// <summary>
	/// Falls back to 1 under the same conditions that make MaxTime use the unbuffed time.
	/// </summary>
	protected float SpeedMultiplier
    {
		get
		{
			GameMonster monster = GameContext.Instance.Monster;
			bool isMonsterAvailable = (monster != null);

			if (Interaction.InteractionParams.Difficulty != Data.Difficulty.Provoke && isMonsterAvailable)
			{
				BuffList buffList = monster.GetComponent<BuffList>();
				
				InteractionBuff interactionBuff = buffList.Get<InteractionBuff>();
				if (interactionBuff != null)
				{
					return interactionBuff.SpeedMultiplier;
				}
			}
			
			return 1;
		}
	}
}
