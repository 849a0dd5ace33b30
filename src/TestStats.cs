/*
 * Test screen that switches between a city stats panel and a monster stats panel. Start shows the
 * player's monster once and then the city. SetMonster picks a monster from
 * PlayerProfile.MonsterArray by index, and the two refresh methods forward to both populators.
 */
using UnityEngine;
using Profile;

public class TestStats : MonoBehaviour
{
	public MonsterStatsPopulator MonsterPopulator;
	public CityStatsPopulator CityPopulator;

	// Use this for initialization
	void Start ()
	{
		MonsterPopulator.CurrentMonster = PlayerProfile.Monster;
		MonsterPopulator.RefreshImmediate();
		CityPopulator.RefreshImmediate();
		
		ShowCity();
	}

	public void ShowCity()
	{
		CityPopulator.gameObject.SetActive(true);
		MonsterPopulator.gameObject.SetActive(false);
	}

	public void SetMonster(int index)
	{
		CityPopulator.gameObject.SetActive(false);
		MonsterPopulator.gameObject.SetActive(true);
		// An index outside the array, such as -1, clears the monster instead of throwing, and the
		// panel is still refreshed.
		if (index >= 0 && index < PlayerProfile.MonsterArray.Length)
		{
			MonsterPopulator.CurrentMonster = PlayerProfile.MonsterArray[index];
			MonsterPopulator.RefreshImmediate();
		}
		else
		{
			MonsterPopulator.CurrentMonster = null;
			MonsterPopulator.RefreshImmediate();
		}
	}

	public void Refresh()
	{
		MonsterPopulator.Refresh();
		CityPopulator.Refresh();
	}

	public void RefreshImmediate()
	{
		MonsterPopulator.RefreshImmediate();
		CityPopulator.RefreshImmediate();
	}
}
