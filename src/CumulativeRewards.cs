/*
 * Stores a count of successful defenses in key-value storage under one key, with 0 passed as the
 * fallback value, and sets the count back to zero whenever the component awakes.
 */
using MelriLor.Core;
using MelriLor.Core.Storage;

using Value = MelriLor.Core.Storage.Value;

public class CumulativeRewards : PersistentObjectComponent<CumulativeRewards>
{
    public const int NumSuccessfulDefensesForReward = 1;

    public int NumSuccessfulDefenses
    {
        get
        {
            return (int)KeyValueStorage.GetValue("Rewards_NumDefenses", (Value)0);
        }
        set
        {
            KeyValueStorage.SetValue("Rewards_NumDefenses", (Value)value);
        }
    }

    private void Awake()
    {
        NumSuccessfulDefenses = 0;
    }
}
