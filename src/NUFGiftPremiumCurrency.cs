/*
 * Grants the tutorial's premium currency gift, set by a profile constant, and plays the currency
 * gain sound.
 */
using UnityEngine;

public class NUFGiftPremiumCurrency : MonoBehaviour
{
	// Public Functions
	public void GiftPremiumCurrency()
	{
		const int amount = Profile.ProfileNUF.PremiumCurrencyGift;
		PersistentObjectComponent<AudioManager>.Instance.PlaySFX("GlobalAudio:SFX/UI/General/Currency Gain");
		Profile.PlayerProfile.Currency.Increase(amount, false);
	}
}
