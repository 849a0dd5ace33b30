using UnityEngine;

/// <summary>
/// The card packs for sale, looked up by their kind.
/// </summary>
public class CardPackLibrary : ScriptableObject
{
    /// <summary>Visuals of each pack, each holding a whole-pack and a single-card description.</summary>
    public CardPackVisuals[] Packs;

    /// <summary>
    /// The description of that kind of pack, or null when none has it.
    /// </summary>
    public CardPackDescription this[Data.CardPackType type]
    {
        get
        {
            foreach (CardPackVisuals visuals in Packs)
            {
                if (visuals.MultiPack != null && visuals.MultiPack.PackType == type)
                {
                    return visuals.MultiPack;
                }
                if (visuals.SingleCard != null && visuals.SingleCard.PackType == type)
                {
                    return visuals.SingleCard;
                }
            }
            return null;
        }
    }
}
