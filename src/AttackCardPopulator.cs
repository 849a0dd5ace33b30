using UnityEngine;

public class AttackCardPopulator : CardPopulator 
{

    /// <summary>
    /// Null if the assigned card is not an AttackCard.
    /// </summary>
    public Data.AttackCard AttackCard
    {
        get { return this.Card as Data.AttackCard; }
        set { this.Card = value; }
    }

    protected override void InternalRefresh()
    {

    }
}
