/// <summary>
/// Animation events of a card in battle; knows the deck the card plays in.
/// </summary>
public class CardAnimEvents : AnimEvents
{
    /// <summary>The deck the card plays in.</summary>
    public GameDeck Deck { get; set; }
}
