using System;
using System.Collections;
using System.Collections.Generic;
using MelriLor.Core;
using UnityEngine;

namespace MelriLor.Store
{
    /// <summary>
    /// The game's link to the platform store: keeps the catalogue, applies sales, buys products
    /// through the platform's billing and reports each paid purchase as a Transaction until it is
    /// finished.
    /// </summary>
    public class StoreManager : Singleton<StoreManager>
    {
        /// <summary>
        /// Raised when the catalogue or its prices change.
        /// </summary>
        public static event Action StoreUpdated;

        /// <summary>
        /// Raised for each paid purchase (again on restore until it is finished).
        /// </summary>
        public static event Action<Transaction> PurchaseSucceeded;

        /// <summary>
        /// Raised with the store's message when a purchase is not paid.
        /// </summary>
        public static event Action<string> PurchaseFailed;

        /// <summary>
        /// The products on sale; null when none is set.
        /// </summary>
        public ProductCatalogue Catalogue;

        private readonly List<SaleInformation> m_sales = new List<SaleInformation>();
        private bool m_catalogueReady;

        /// <summary>
        /// The store of this platform.
        /// </summary>
        public static StoreType Store
        {
            get { return Application.platform == RuntimePlatform.IPhonePlayer ? StoreType.iTunesConnect : StoreType.GooglePlay; }
        }

        /// <summary>
        /// Downloads the catalogue (through its downloader, if one is registered), loads it,
        /// applies the sales and raises StoreUpdated.
        /// </summary>
        public void UpdateCatalogue()
        {
            if (Catalogue != null)
            {
                StartCoroutine(UpdateCatalogueRoutine());
            }
        }

        private IEnumerator UpdateCatalogueRoutine()
        {
            if (Catalogue.Downloader != null)
            {
                // The downloader ends by loading what it fetched into the catalogue.
                yield return StartCoroutine(Catalogue.Downloader.Download());
            }
            else
            {
                Catalogue.Load(null);
            }

            m_catalogueReady = true;
            ApplySales();
            RaiseStoreUpdated();
        }

        /// <summary>
        /// Asks the platform to buy the product's current purchasing entry; PurchaseSucceeded or
        /// PurchaseFailed answers. False when the request cannot be made (no product, catalogue not
        /// loaded, no store id, or the store unreachable).
        /// </summary>
        public bool PurchaseProduct(StoreProduct product)
        {
            if (product == null || !m_catalogueReady || !PlatformBilling.IsAvailable || product.PurchaseInformation == null)
            {
                return false;
            }

            string identifier = product.PurchaseInformation[Store];
            if (string.IsNullOrEmpty(identifier))
            {
                return false;
            }

            PlatformBilling.Purchase(identifier, OnPlatformPurchasePaid, OnPlatformPurchaseFailed);
            return true;
        }

        /// <summary>
        /// Tells the platform the purchase has been delivered, so it is not reported again.
        /// </summary>
        public void FinishTransaction(Transaction transaction)
        {
            PlatformBilling.Finish(transaction.TransactionId);
        }

        /// <summary>
        /// Reports again every paid purchase that was never finished.
        /// </summary>
        public void RestorePurchases()
        {
            PlatformBilling.Restore(OnPlatformPurchasePaid);
        }

        /// <summary>
        /// Puts a sale on: the products sold under its ids use those entries while it lasts.
        /// </summary>
        public void EnableSale(SaleInformation sale)
        {
            if (!m_sales.Contains(sale))
            {
                m_sales.Add(sale);
            }
            ApplySales();
            RaiseStoreUpdated();
        }

        /// <summary>
        /// Takes a sale off; its products go back to their regular (or another sale's) entries.
        /// </summary>
        public void DisableSale(SaleInformation sale)
        {
            m_sales.Remove(sale);
            ApplySales();
            RaiseStoreUpdated();
        }

        /// <summary>
        /// Gives each loaded product the entry of the highest-priority sale that sells it, or its
        /// regular entry.
        /// </summary>
        private void ApplySales()
        {
            if (Catalogue == null)
            {
                return;
            }

            foreach (StoreProduct product in Catalogue.LoadedProducts)
            {
                Purchasing active = null;
                long bestPriority = long.MinValue;

                foreach (SaleInformation sale in m_sales)
                {
                    if (sale.Priority < bestPriority)
                    {
                        continue;
                    }

                    foreach (string identifier in sale.ProductsIdentifiers)
                    {
                        Purchasing purchasing = product.FindPurchasing(Store, identifier);
                        if (purchasing != null)
                        {
                            active = purchasing;
                            bestPriority = sale.Priority;
                            break;
                        }
                    }
                }

                product.SetActivePurchasing(active);
            }
        }

        private void OnPlatformPurchasePaid(string identifier, string orderId, string receipt)
        {
            StoreProduct product = Catalogue != null ? Catalogue.GetProductFromPurchaseProductIdentifier(identifier) : null;

            Transaction transaction = new Transaction.Builder()
                .SetProduct(product)
                .SetProductIdentifier(identifier)
                .SetTransactionId(orderId)
                .SetReceipt(receipt)
                .Build();

            if (PurchaseSucceeded != null)
            {
                PurchaseSucceeded(transaction);
            }
        }

        private void OnPlatformPurchaseFailed(string message)
        {
            if (PurchaseFailed != null)
            {
                PurchaseFailed(message);
            }
        }

        private static void RaiseStoreUpdated()
        {
            if (StoreUpdated != null)
            {
                StoreUpdated();
            }
        }
    }
}
