/*
 * While active, this hand skill holds a ReverseElementsBuff in the global effects and has the
 * ElementManager turn reverse elements on for the deck. Deactivation turns them off again.
 */
using Data;
using UnityEngine;

public class ReverseElementsEffect : HandSkillEffect
{
    public ReverseElementsEffect(EffectContext context, Data.HandSkillDefinition definition) : base(context, definition)
    {
        Buff = new ReverseElementsBuff(context.ToBuffContext());
    }


    private ReverseElementsBuff Buff { get; set; }


    protected override void OnActivated()
    {
        Context.GlobalEffects.AddBuff(Buff);
    }


    public override void ActivateAnimation(GameDeck deck)
    {
        GameContext.Instance.ElementManager.ActivateReverseElement(deck, true);
    }


    protected override void OnDeactivated()
    {
        // Deactivation removes the buff by marking it deactivated and purging expired global
        // buffs, then switches reverse elements off for the card's deck.
        Buff.Deactivate();
        Context.GlobalEffects.RemoveExpiredBuffs();

        GameDeck deck = Context.CardObject.GetComponent<CardAnimEvents>().Deck;
        GameContext.Instance.ElementManager.ActivateReverseElement(deck, false);
    }
}
