using System.Collections.Generic;
using UnityEngine;

namespace MelriLor.Store
{
    /// <summary>
    /// The products the store sells: the shipped product assets, updated from the remote
    /// catalogue when one is downloaded.
    /// </summary>
    public class ProductCatalogue : ScriptableObject
    {
        /// <summary>
        /// The shipped product assets.
        /// </summary>
        public List<ResourcesObject> Products = new List<ResourcesObject>();

        private readonly List<StoreProduct> m_loaded = new List<StoreProduct>();

        /// <summary>
        /// What fetches the remote catalogue; null until one registers.
        /// </summary>
        public IProductCatalogueDownloader Downloader { get; set; }

        /// <summary>
        /// The products loaded by the last Load.
        /// </summary>
        public List<StoreProduct> LoadedProducts
        {
            get { return m_loaded; }
        }

        /// <summary>
        /// Loads the shipped products, then applies the remote catalogue ({"products": [product
        /// definition, ...]}, each found by its "name"); null keeps the shipped definitions.
        /// </summary>
        public void Load(Dictionary<string, object> catalogue)
        {
            m_loaded.Clear();
            foreach (ResourcesObject resource in Products)
            {
                StoreProduct product = resource.LoadAs<StoreProduct>(true);
                if (product != null)
                {
                    m_loaded.Add(product);
                }
            }

            object definitions;
            if (catalogue == null || !catalogue.TryGetValue("products", out definitions) || !(definitions is List<object>))
            {
                return;
            }

            foreach (object entry in (List<object>)definitions)
            {
                IDictionary<string, object> definition = entry as IDictionary<string, object>;
                object name;
                if (definition == null || !definition.TryGetValue("name", out name))
                {
                    continue;
                }

                StoreProduct product = m_loaded.Find(candidate => candidate.Name == name as string);
                if (product == null)
                {
                    Debug.LogWarning("ProductCatalogue: no shipped product named " + name);
                    continue;
                }

                if (!product.Load(definition))
                {
                    Debug.LogWarning("ProductCatalogue: product " + name + " has no purchasing entries");
                }
            }
        }

        /// <summary>
        /// The product one of whose purchasing entries sells under this id in the current store,
        /// or null.
        /// </summary>
        public StoreProduct GetProductFromPurchaseProductIdentifier(string identifier)
        {
            foreach (StoreProduct product in m_loaded)
            {
                if (product.FindPurchasing(StoreManager.Store, identifier) != null)
                {
                    return product;
                }
            }
            return null;
        }
    }
}
