using System.Collections.Generic;
using UnityEngine;

namespace MelriLor.Store
{
    /// <summary>
    /// A product sold in the platform store: its name and its purchasing entries (the store ids it
    /// sells under), the first being the regular one and others sale ones.
    /// </summary>
    public class StoreProduct : ScriptableObject
    {
        /// <summary>
        /// The product's name, which the remote catalogue uses to find it.
        /// </summary>
        public string Name;

        /// <summary>
        /// The purchasing entries; the first is the regular price.
        /// </summary>
        public PurchasingList ProductPurchasing = new PurchasingList();

        // The stores whose ids a definition holds, each under its StoreType name.
        private static readonly StoreType[] s_stores = { StoreType.GooglePlay, StoreType.iTunesConnect, StoreType.Amazon };

        private Purchasing m_activePurchasing;

        /// <summary>
        /// The regular purchasing entry (the first), or null when there is none.
        /// </summary>
        public Purchasing DefaultPurchaseInformation
        {
            get { return ProductPurchasing.Count > 0 ? ProductPurchasing[0] : null; }
        }

        /// <summary>
        /// The purchasing entry a purchase uses now: a sale's entry while a sale is on, otherwise
        /// the regular one.
        /// </summary>
        public Purchasing PurchaseInformation
        {
            get { return m_activePurchasing != null ? m_activePurchasing : DefaultPurchaseInformation; }
        }

        /// <summary>
        /// Whether a sale's entry is in use.
        /// </summary>
        public bool OnSale
        {
            get { return m_activePurchasing != null && m_activePurchasing != DefaultPurchaseInformation; }
        }

        /// <summary>
        /// Makes the entry the one purchases use (null: the regular one).
        /// </summary>
        public void SetActivePurchasing(Purchasing purchasing)
        {
            m_activePurchasing = purchasing;
        }

        /// <summary>
        /// The entry sold under the store id in the given store, or null.
        /// </summary>
        public Purchasing FindPurchasing(StoreType store, string identifier)
        {
            foreach (Purchasing purchasing in ProductPurchasing)
            {
                if (purchasing[store] == identifier)
                {
                    return purchasing;
                }
            }
            return null;
        }

        /// <summary>
        /// Takes the product's definition from the catalogue: "name" and "purchasing" (a list of
        /// {"name", and a store id per StoreType name}); the regular entry is used again. False when
        /// the product is left without purchasing entries.
        /// </summary>
        public virtual bool Load(IDictionary<string, object> definition)
        {
            object value;
            if (definition.TryGetValue("name", out value) && value is string)
            {
                Name = (string)value;
            }

            if (definition.TryGetValue("purchasing", out value) && value is List<object>)
            {
                ProductPurchasing = new PurchasingList();
                foreach (object entry in (List<object>)value)
                {
                    IDictionary<string, object> fields = entry as IDictionary<string, object>;
                    if (fields == null)
                    {
                        continue;
                    }

                    object name;
                    fields.TryGetValue("name", out name);
                    Purchasing purchasing = new Purchasing(name as string);
                    foreach (StoreType store in s_stores)
                    {
                        object identifier;
                        if (fields.TryGetValue(store.ToString(), out identifier))
                        {
                            purchasing[store] = identifier as string;
                        }
                    }
                    ProductPurchasing.Add(purchasing);
                }
            }

            m_activePurchasing = null;
            return ProductPurchasing.Count > 0;
        }

        /// <summary>
        /// The product's definition in the form Load reads.
        /// </summary>
        public virtual Dictionary<string, object> Save()
        {
            List<object> purchasingList = new List<object>();
            foreach (Purchasing purchasing in ProductPurchasing)
            {
                Dictionary<string, object> fields = new Dictionary<string, object>();
                fields["name"] = purchasing.Name;
                foreach (StoreType store in s_stores)
                {
                    fields[store.ToString()] = purchasing[store];
                }
                purchasingList.Add(fields);
            }

            Dictionary<string, object> saved = new Dictionary<string, object>();
            saved["name"] = Name;
            saved["purchasing"] = purchasingList;
            return saved;
        }
    }
}
