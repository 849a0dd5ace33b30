/*
 * This hand skill holds one CriticalBuff built with the card's hand skill parameter as the
 * critical chance. It adds that buff to the user's buff list on activation. On deactivation it
 * marks the buff deactivated, purges expired buffs and notifies the deck at end of frame.
 */
using UnityEngine;

public class CriticalEffect : HandSkillEffect
{
    private const string AttaboyText = "ID_ATTABOY_CRIT";


    public CriticalEffect(EffectContext context, Data.HandSkillDefinition definition) : base(context, definition)
    {
        float chanceOfCritical = context.CardData.Card.HandSkill.Parameter;
        Buff = new CriticalBuff(context.ToBuffContext(), chanceOfCritical);
    }


    private CriticalBuff Buff { get; set; }


    protected override void OnActivated()
    {
        Context.User.BuffList.AddBuff(Buff);
    }


    protected override void OnDeactivated()
    {
        Buff.Deactivate();
        Context.User.BuffList.RemoveExpiredBuffs();

        Utilities.InvokeEndOfFrame(Context.CardObject.GetComponent<CardAnimEvents>().Deck, "OnHandSkillDeactivated");
    }
}
