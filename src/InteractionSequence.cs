/*
 * Asset describing an ordered list of interaction steps, each with its parameters, a delay and an
 * interruptible flag. Its intro and outro clips supply IntroTime and OutroTime, which are 0 when a
 * clip is absent.
 */
using UnityEngine;
using System;

public class InteractionSequence : ScriptableObject
{
	[Serializable]
	public class Step
	{
		public InteractionParams InteractionParameters;
		
		public float TimeBetweenSteps;
		public bool Interruptable;
	}
	
	public Step[] Steps;
	
	public bool Interruptable;
	
	public AnimationClip IntroClip;
	public AnimationClip OutroClip;
	
	public float IntroTime 
	{
		get
		{
			if (IntroClip != null) { return IntroClip.length; }
			return 0;
		}
	}

	public float OutroTime
	{
		get
		{
			if (OutroClip != null) { return OutroClip.length; }
			return 0;
		}
	}
}
