/*
 * Shows LowEnergy when the player's energy is below the configured low amount and HighEnergy
 * otherwise. It checks once on enable and again on each energy change while enabled.
 */
using UnityEngine;

public class LowEnergyUpsellSwitch : MonoBehaviour
{
	public GameObject HighEnergy;
	public GameObject LowEnergy;

	private void OnEnable()
	{
		Profile.PlayerProfile.Energy.OnEnergyChangedEvent += UpdateEnergy;
		UpdateEnergy(Profile.PlayerProfile.Energy.Current);
	}

	private void OnDisable()
	{
		Profile.PlayerProfile.Energy.OnEnergyChangedEvent -= UpdateEnergy;
	}

	private void UpdateEnergy(int newAmount)
	{
		bool isLow = newAmount < (int)PersistentObjectComponent<RemoteConfigManager>.Instance.ConfigGame.Energy_LowAmount;
		HighEnergy.SetActive(!isLow);
		LowEnergy.SetActive(isLow);
	}
}
