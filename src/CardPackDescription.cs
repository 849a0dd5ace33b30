using System;
using UnityEngine;

/// <summary>
/// A card pack for sale: its name, kind, cost and reveal visuals.
/// </summary>
[Serializable]
public class CardPackDescription
{
    /// <summary>Name of the pack (for analytics and the store).</summary>
    public string PackName;

    /// <summary>Kind of pack; picks the gacha table.</summary>
    public Data.CardPackType PackType;

    /// <summary>Whether the pack costs premium currency instead of tokens.</summary>
    public bool IsPremiumCost;

    /// <summary>Price of the pack.</summary>
    public int CostAmount;

    /// <summary>Number of cards the pack gives.</summary>
    public int NumCardsRewarded;

    /// <summary>Image of the pack in the reveal.</summary>
    public Sprite RevealPackImage;

    /// <summary>Particles of the pack opening in the reveal.</summary>
    public Texture2D ExplodeParticles;
}
