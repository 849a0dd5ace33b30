using UnityEngine;

/// <summary>
/// A slot of a deck's hand. The card in the slot is the card parented under it, so a card moved
/// elsewhere (chosen, discarded, combusted) leaves the slot empty.
/// </summary>
public class CardLocator : MonoBehaviour
{
    /// <summary>Order of the slot from bottom to top; the deck sorts its slots by it.</summary>
    public int SortOrder;

    /// <summary>
    /// The card in the slot, or null. Setting a card moves it under the slot.
    /// </summary>
    public GameObject Card
    {
        get
        {
            foreach (Transform child in transform)
            {
                if (child.GetComponent<CardPopulator>() != null)
                {
                    return child.gameObject;
                }
            }
            return null;
        }
        set
        {
            if (value != null)
            {
                value.transform.SetParent(transform, false);
            }
        }
    }
}
