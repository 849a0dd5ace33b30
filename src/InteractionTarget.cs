/*
 * Base class for touch targets. A touch down scores the current accuracy and plays the tap sound
 * with parameter 1 when the score reaches the manager's MegaAccuracyThreshold, and 0 otherwise. By
 * default a touch up does nothing.
 */
using UnityEngine;

public abstract class InteractionTarget : MonoBehaviour 
{
	public InteractionComponent Interaction;

	public virtual void OnTouchDown() 
	{ 
		float accuracy = Interaction.CalculateAccuracy();
		
		PersistentObjectComponent<AudioManager>.Instance.PlaySFXWithParameter("BattleAudio:SFX/Battle/Interactions/Tap", 
		                                                                      (accuracy >= Interaction.InteractionsManager.MegaAccuracyThreshold) ? 1 : 0);
	}
	public virtual void OnTouchUp() { }
}
