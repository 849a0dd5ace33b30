using MelriLor.Core;
using MelriLor.Store;
using MelriLor.Advertising;
using MelriLor.Advertising.Providers.Upsight;

using System;

using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Singleton that brokers premium-currency pack purchases between the store events, Upsight and the
/// player profile. It subscribes in Start and unsubscribes in OnDestroy, so each handler is
/// attached exactly once per instance.
/// </summary>
public class MCTStoreManager : PersistentObjectComponent<MCTStoreManager>
{
	private PCPackStoreProduct m_currentPurchase;
	private bool m_makingPurchase;
	private string m_lastTransaction;
	private bool m_purchaseFailed;

	private void Start()
	{
		StoreManager.PurchaseSucceeded += OnPurchaseSucceeded;
		StoreManager.PurchaseFailed += OnPurchaseFailed;
		StoreManager.StoreUpdated += OnStoreUpdated;

		UpsightManager.makePurchaseEvent += OnUpsightVGP;

		m_makingPurchase = false;
	}

	private void OnDestroy()
	{
		StoreManager.PurchaseSucceeded -= OnPurchaseSucceeded;
		StoreManager.PurchaseFailed -= OnPurchaseFailed;
		StoreManager.StoreUpdated -= OnStoreUpdated;

		UpsightManager.makePurchaseEvent -= OnUpsightVGP;
	}

	private void OnPurchaseSucceeded(Transaction transaction)
	{
		// Cleared first so that OnStoreUpdated may restore purchases again, even when this
		// transaction is rejected below.
		m_makingPurchase = false;

		// Check transaction id against last transaction and notify about failed IAP verification.
		//
		// NOTE: We do this because it's possible the store SDK is getting "stuck" on a failed verification
		// and trying to verify it again when the game launches because it's not finishing the transaction.
		// It's also possible this could be a valid attempt at a cheat where someone has found a way to secretly
		// spam purchases that don't really exist.
		//
		// Bottom line - we don't know what's causing it, so we're going to treat it as always suspicious.
		if (!String.IsNullOrEmpty(m_lastTransaction) && transaction.TransactionId == m_lastTransaction)
		{
			StoreManager.Instance.FinishTransaction(transaction);
			SecurityScore.Instance.FailedIAPVerification = true;
			return;
		}

		// Set by OnPurchaseFailed and cleared only by StartPurchase, so every success that arrives
		// after a failure is finished without crediting until a new purchase begins.
		if (m_purchaseFailed)
		{
			// Finish the transaction to prevent it from causing issues in the future.
			StoreManager.Instance.FinishTransaction(transaction);
			SecurityScore.Instance.FailedIAPVerification = true;
			return;
		}

		// Recorded before crediting, so a second callback with the same id is caught by the check
		// above.
		m_lastTransaction = transaction.TransactionId;

		// A product that is not a PCPackStoreProduct, or one with zero currency, is still finished
		// and counted but credits nothing.
		PCPackStoreProduct product = transaction.Product as PCPackStoreProduct;

		// Award premium currency
		if (product != null && product.PremiumCurrency > 0)
		{
			// The Upsight price comes from USDPrice, which is 0 when no price matches the
			// product's purchasing entry.
			Profile.PlayerProfile.Currency.Increase(product.PremiumCurrency, true);

			AnalyticsManager.OnIAPPurchase(product.PremiumCurrency, product.USDPrice, transaction);
			Upsight.TrackInAppPurchase(product, product.USDPrice, Upsight.TrackPurchaseResult.Success, transaction);
		}

		// Finish the transaction
		StoreManager.Instance.FinishTransaction(transaction);

		// Update the total count of IAPs made.
		Profile.PlayerProfile.Session.TotalIAPPurchasesMade++;

		// The profile is saved after the transaction is finished and the count is updated, so the
		// saved state includes both.
		Profile.PlayerProfile.Save();

		// Save User Full Public State
		MCTPCubedManager.Instance.PushPublicUserState(null);

		// Update PCube private state then check for conflicts
		MCTPCubedManager.Instance.FireWhenPrivateStateSynchronized(
			(bool conflictLoadedServer) =>
			{
				// When the sync loaded the server copy because of a conflict, the currency sound
				// and refresh are skipped.
				if (!conflictLoadedServer)
				{
					Invoke("ShowCurrencyChange", 1.0f);
				}
			});
		// If no sync starts, the popup is hidden after 0.2 s here. Otherwise nothing in this
		// method hides it.
		if (!MCTPCubedManager.Instance.SynchronisePrivateUserState(false))
		{
			Invoke("HidePopup", 0.2f);
		}
	}

	private void ShowCurrencyChange()
	{
		AudioManager.Instance.PlaySFX("GlobalAudio:SFX/UI/General/Currency Gain");
		Profile.PlayerProfile.Currency.CurrencyChanged();
	}

	private void OnStoreUpdated()
	{
		// Restores are skipped during battle and while a purchase is in flight, so a restore
		// cannot run alongside an active purchase.
		if (!SceneLoaderMemory.IsInBattle() && !m_makingPurchase)
		{
			StoreManager.Instance.RestorePurchases();
		}
	}

	private void OnPurchaseFailed(string message)
	{
		// IMPORTANT - DO NOT FINISH TRANSACTION
		
		// Flag it as a purchase failure. This will ensure the success handler properly finishes the transaction.
		m_purchaseFailed = true;

		Debug.LogError(message);

		// This exact message text selects the verification error. Any other message is shown as a
		// generic purchase failure.
		if (message == "Purchase failed to verify")
		{
			ShowStoreError(ErrorType.VerificationFailure);
		}
		else
		{
			ShowStoreError(ErrorType.PurchaseFailure);
		}

		// Null when the product passed to StartPurchase was not a PCPackStoreProduct, so no
		// failure is tracked then.
		if (m_currentPurchase != null)
		{
			Upsight.TrackInAppPurchase(m_currentPurchase, m_currentPurchase.USDPrice, Upsight.TrackPurchaseResult.Failed);
		}
	}

	private void OnUpsightVGP(UpsightPurchase purchaseInfo)
	{
		// Upsight-initiated purchases go through the same StartPurchase path. An unknown
		// identifier only shows an error.
		StoreProduct product = StoreManager.Instance.Catalogue.GetProductFromPurchaseProductIdentifier(purchaseInfo.productIdentifier);

		if (product != null)
		{
			StartPurchase(product);
		}
		else
		{
			ShowStoreError(ErrorType.PurchaseFailure);
		}
	}

#region Purchases
	/// <summary>
	/// Resets the failure flag, which re-arms crediting for the next success callback.
	/// </summary>
	public void StartPurchase(StoreProduct product)
	{
		m_currentPurchase = product as PCPackStoreProduct;
		m_makingPurchase = true;
		m_purchaseFailed = false;

		if (NetworkState.CurrentState == NetworkState.Status.Offline)
		{
			ShowStoreError(ErrorType.NetworkStateOffline);
		}
		else
		{
			InputShield.EnableInputShield();
			PopupHandler.ShowLoadingPopup("ID_CONNECTION_PROGRESS");
			// The 0.2 s delay presumably lets the loading popup and input shield appear before the
			// store call.
			Invoke("MakePurchase", 0.2f);
		}
	}

	private void MakePurchase()
	{
		// A false return means the request never reached the store, so no success or failure event
		// will follow.
		if (!StoreManager.Instance.PurchaseProduct(m_currentPurchase))
		{
			ShowStoreError(ErrorType.StoreOffline);
		}
	}

	/// <summary>
	/// Every error path clears the in-flight flag and releases the input shield, so the UI is not
	/// left blocked.
	/// </summary>
	private void ShowStoreError(ErrorType error)
	{
		m_makingPurchase = false;

		PopupHandler.ShowErrorMessage(error);

		InputShield.DisableInputShield();
	}

	private void HidePopup()
	{
		PopupHandler.HideLoadingPopup();
		InputShield.DisableInputShield();
	}
#endregion // Purchases

	private void OnApplicationPause(bool paused)
	{
		// Any purchase that gets aborted can cause the user to end up in limbo waiting for a response.
		// Force hide loading screen if user has made no purchases after resume.
		if (!paused && m_makingPurchase)
		{
			m_makingPurchase = false;
			HidePopup();
		}
	}
}
