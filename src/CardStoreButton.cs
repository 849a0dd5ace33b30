/*
 * Switches the card store entry between a default, a sale and a limited-time offer button
 * according to LTEManager state, re-checking when enabled and whenever LTE messages change.
 */
using UnityEngine;
using Data;

public class CardStoreButton : MonoBehaviour
{
	public GameObject DefaultButton;
	public GameObject SaleButton;
	public GameObject LTOfferButton;

	public GameObject MonsterOffer;
	public GameObject CityOffer;

	void OnEnable()
	{
		// The immediate Refresh picks up changes made while disabled; unsubscribing in OnDisable
		// stops refreshes on inactive objects.
		LTEManager.OnLTEMessagesChanged += Refresh;
		Refresh();
	}

	void OnDisable()
	{
		LTEManager.OnLTEMessagesChanged -= Refresh;
	}

	void Refresh()
	{
		// A sale wins over a limited-time offer.
		if (PersistentObjectComponent<LTEManager>.Instance.IsCardSaleActive)
		{
			DefaultButton.SetActive(false);
			SaleButton.SetActive(true);
			LTOfferButton.SetActive(false);
		}
		else if (PersistentObjectComponent<LTEManager>.Instance.IsLTCardOfferActive)
		{
			DefaultButton.SetActive(false);
			SaleButton.SetActive(false);
			LTOfferButton.SetActive(true);

			MonsterOffer.SetActive(PersistentObjectComponent<LTEManager>.Instance.LTCardPackOffer == CardPackType.MonsterPack);
			CityOffer.SetActive(PersistentObjectComponent<LTEManager>.Instance.LTCardPackOffer == CardPackType.CityPack);
		}
		else
		{
			DefaultButton.SetActive(true);
			SaleButton.SetActive(false);
			LTOfferButton.SetActive(false);
		}
	}
}
