/*
 * Shows the daily card offer held by DailyCardManager. Populate switches between the available and
 * unavailable panels according to CanPurchaseCard, writes the token cost into both, and shows the
 * attack or defense populator for the display card. Populate runs on enable and again whenever the
 * manager raises OnDailyCardRefresh.
 */
using UnityEngine;
using UnityEngine.UI;
using Data;

public class DailyCardPopulator : MonoBehaviour
{
	public DefenseCardPopulator DefenseCardPopulator;
	public AttackCardPopulator AttackCardPopulator;

	[SerializeField]
	GameObject m_available;
	[SerializeField]
	GameObject m_unavailable;

	[SerializeField]
	Text m_costTextAvailable;
	[SerializeField]
	Text m_costTextUnavailable;

	private void OnEnable()
	{
		DailyCardManager dailyCardMgr = PersistentObjectComponent<DailyCardManager>.Instance;
		dailyCardMgr.OnDailyCardRefresh += Populate;
		Populate();
	}

	private void OnDisable()
	{
		// Exists is checked first, so the handler is removed only while the manager is present.
		if (PersistentObjectComponent<DailyCardManager>.Exists())
		{
			DailyCardManager dailyCardMgr = PersistentObjectComponent<DailyCardManager>.Instance;
			dailyCardMgr.OnDailyCardRefresh -= Populate;
		}
	}

	public void Populate()
	{
		m_available.gameObject.SetActive(PersistentObjectComponent<DailyCardManager>.Instance.CanPurchaseCard);
		m_unavailable.gameObject.SetActive(!PersistentObjectComponent<DailyCardManager>.Instance.CanPurchaseCard);

		m_costTextAvailable.text = PersistentObjectComponent<DailyCardManager>.Instance.CurrentTokenCost.ToString("N0");
		m_costTextUnavailable.text = PersistentObjectComponent<DailyCardManager>.Instance.CurrentTokenCost.ToString("N0");

		// Both populators are hidden first, so when there is no display card neither one stays
		// visible.
		DefenseCardPopulator.gameObject.SetActive(false);
		AttackCardPopulator.gameObject.SetActive(false);

		Card card = PersistentObjectComponent<DailyCardManager>.Instance.DisplayCard;
		if (card == null)
		{
			return;
		}

		// Any card that is not an AttackCard is handled as a DefenseCard.
		bool isAttackCard = card is AttackCard;
		if (isAttackCard)
		{
			AttackCardPopulator.gameObject.SetActive(true);
			AttackCardPopulator.AttackCard = card as AttackCard;
			AttackCardPopulator.Refresh();
		} else
		{
			DefenseCardPopulator.gameObject.SetActive(true);
			DefenseCardPopulator.DefenseCard = card as DefenseCard;
			DefenseCardPopulator.Refresh();
		}
	}
}
