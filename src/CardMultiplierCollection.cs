using UnityEngine;

/// <summary>
/// The multipliers a card receives from the hand skills of the cards in play: one slot per card
/// (attack 0-2, defense 3-5), 1 when none.
/// </summary>
public class CardMultiplierCollection : MonoBehaviour
{
    /// <summary>Received multipliers, indexed like CardMultiplierData.GivenMultipliers.</summary>
    public float[] ReceivedMultipliers { get; private set; }

    private void Awake()
    {
        ReceivedMultipliers = new float[6];
        ReceivedMultipliers.Set(1f);
    }
}
