/*
 * Asset pairing a difficulty with interaction data and the scale curve the minigames apply to
 * their progress.
 */
using UnityEngine;

public class InteractionParams : ScriptableObject 
{
	public Data.Difficulty Difficulty;
	public Data.InteractionData Data = new Data.InteractionData();
	public AnimationCurve ScaleCurve = new AnimationCurve();
}
