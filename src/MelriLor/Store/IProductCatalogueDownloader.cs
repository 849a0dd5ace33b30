using System.Collections;

namespace MelriLor.Store
{
    /// <summary>
    /// Fetches the latest catalogue and loads it into StoreManager's catalogue.
    /// </summary>
    public interface IProductCatalogueDownloader
    {
        /// <summary>
        /// Coroutine that downloads the catalogue and ends by calling ProductCatalogue.Load.
        /// </summary>
        IEnumerator Download();
    }
}
