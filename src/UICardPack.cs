using UnityEngine;

/// <summary>
/// A pack button of the card store: which kind of pack it buys and where packs are described.
/// </summary>
public class UICardPack : MonoBehaviour
{
    /// <summary>Kind of pack the button buys.</summary>
    public Data.CardPackType CardPackType;

    /// <summary>Descriptions of the packs.</summary>
    public CardPackLibrary CardPackLibrary;
}
