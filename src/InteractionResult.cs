/*
 * Turns a completion percentage into a boost. Null or non-attack cards give 1. A percentage of 1
 * or more gives BoostPerfect; anything lower is interpolated from BoostMin to BoostMax.
 */
using UnityEngine;

public class InteractionResult
{
	public InteractionResult()
	{

	}

	public float Percentage { get; set; }
	
	public float GetValue(Data.Card card)
	{
		if (card == null || !(card is Data.AttackCard))
		{
			return 1;
		}
		
		RemoteConfigGame rcg = PersistentObjectComponent<RemoteConfigManager>.Instance.ConfigGame;
		
		if (Percentage >= 1)
		{
			return (float)rcg.BoostPerfect;
		}
		else
		{
			// Mathf.Lerp clamps its factor, so negative percentages give BoostMin; example:
			// BoostMin 1, BoostMax 2 and 0.5 give 1.5.
			return Mathf.Lerp((float)rcg.BoostMin, (float)rcg.BoostMax, Percentage);
		}
	}
}
