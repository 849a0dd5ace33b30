using UnityEngine;

namespace Data
{
    /// <summary>
    /// A card table that can be read again from new text and special card data.
    /// </summary>
    public interface IReloadableDatabaseContainer
    {
        /// <summary>Reads the table again from the given text.</summary>
        void Reload(TextAsset text);

        /// <summary>Applies the special card data again.</summary>
        void ReloadSpecialCardData(SpecialCardData scd);
    }
}
