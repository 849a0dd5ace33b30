/*
 * Fills the megazone meter at once by adding its maximum points, passing the non-interaction
 * completion callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugBattleMegazone : MonoBehaviour
{
	public MegazonePointManager MegazonePointManager;
	
	public void InstantMegazone()
	{
		MegazonePointManager.IncreaseMegazonePoints(MegazonePointManager.MaxMegazonePoints, MegazonePointManager.OnNonInteractionPointsFinished);
	}
}
