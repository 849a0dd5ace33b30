/// <summary>
/// A component of a card's UI that shows the details of a card in the player's collection.
/// </summary>
public interface IProfileCardChild
{
    /// <summary>
    /// Shows the given card.
    /// </summary>
    void SetCardInfo(CardInfo cardInfo);
}
