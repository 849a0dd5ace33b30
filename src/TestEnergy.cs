/*
 * Debug panel for the profile's energy. It shows the current and maximum energy and the refill
 * timer every frame, and offers button hooks that spend one energy or advance the timer.
 */
using UnityEngine;
using UnityEngine.UI;

public class TestEnergy : MonoBehaviour
{
	public Text EnergyValue;
	public Text EnergyTime;
	
	void Start ()
	{
	}
	
	void Update ()
	{
		EnergyValue.text = string.Format("{0} / {1}", 
			Profile.PlayerProfile.Energy.Current, 
			Profile.PlayerProfile.Energy.Max);
		EnergyTime.text = Profile.PlayerProfile.Energy.TimeRemainingToRefill.ToString();
	}
	
	public void SpendEnergy()
	{
		Profile.PlayerProfile.Energy.Spend(1);
	}
	
	public void AdvanceTimer()
	{
		Profile.PlayerProfile.Energy.DebugAdvanceTimer();
	}
}
