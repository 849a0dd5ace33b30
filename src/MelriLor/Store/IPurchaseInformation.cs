namespace MelriLor.Store
{
    /// <summary>
    /// The price the platform store gives for a purchasing entry.
    /// </summary>
    public interface IPurchaseInformation
    {
        /// <summary>
        /// The price as a number in the player's currency.
        /// </summary>
        decimal GetPrice();

        /// <summary>
        /// The price as the store writes it for the player, e.g. "£0.79".
        /// </summary>
        string GetLocalisedPrice();
    }
}
