/*
 * While active, this hand skill applies the definition's parameter as a multiplier on the card's
 * target. Deactivation restores 1 and then notifies the deck at end of frame.
 */
using Data;

public class ChargeUpEffect : HandSkillEffect
{
    public ChargeUpEffect(EffectContext context, Data.HandSkillDefinition definition) : base(context, definition)
    {
    }


    protected float Multiplier
    {
        get
        {
            return EffectDefinition.Parameter;
        }
    }


    protected override void OnActivated()
    {
        var multiplierData = Context.CardObject.GetComponent<CardMultiplierData>();
        // A null predicate is passed here, so no card filter is given, unlike the element and
        // rarity buffs.
        multiplierData.SetMultiplier(EffectData.Target, Multiplier, null);
    }


    protected override void OnDeactivated()
    {
        var multiplierData = Context.CardObject.GetComponent<CardMultiplierData>();
        multiplierData.SetMultiplier(EffectData.Target, 1f, null);

        Utilities.InvokeEndOfFrame(Context.CardObject.GetComponent<CardAnimEvents>().Deck, "OnHandSkillDeactivated");
    }
}
