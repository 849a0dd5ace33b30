/*
 * Drives one monster selection tab. A dark overlay shows while the tab is unselected. An unlock
 * notification shows when the player owns at least one monster, can afford the second-monster cost
 * and doesn't own this monster. The state refreshes on selection changes and on each token change
 * while the tab is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonSelectMonster : MonoBehaviour
{
	public GameObject DarkTab;
	public GameObject UnlockNotification;
	public MonsterStatsPopulator MonsterStats;
	
	public int MonsterID;
	
	private bool m_selected;

	void OnEnable()
	{
		Profile.PlayerProfile.Tokens.OnCurrencyChangedEvent += OnTokensChanged;
	}

	void OnDisable()
	{
		Profile.PlayerProfile.Tokens.OnCurrencyChangedEvent -= OnTokensChanged;
	}

	void OnTokensChanged(int tokens)
	{
		RefreshState();
	}
	
	public void RefreshState()
	{
		DarkTab.SetActive(!m_selected);

		var canAfford = Profile.PlayerProfile.Tokens.CanAfford((int)PersistentObjectComponent<RemoteConfigManager>.Instance.ConfigGame.Monster_SecondMonsterCost);
		// MonsterID indexes MonsterArray directly, so it must be a valid index.
		var monsterOwned = Profile.PlayerProfile.MonsterArray[MonsterID].IsOwned;
		UnlockNotification.SetActive(Profile.PlayerProfile.NumOwnedMonsters > 0 && canAfford && !monsterOwned);
	}
	
	public void SetSelected(bool selected)
	{
		m_selected = selected;
		RefreshState();
	}
	
	public void OnTap()
	{
		// Tapping the tab that is already selected does nothing; selection itself is set elsewhere
		// through SetSelected.
		if (!m_selected)
		{
			PersistentObjectComponent<AudioManager>.Instance.PlaySFX("GlobalAudio:SFX/General/UI/Button OK");
			MonsterStats.SetMonster(MonsterID);
		}
	}
}
