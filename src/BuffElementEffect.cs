/*
 * A hand skill that, while active, applies the definition's parameter as a multiplier to the
 * effect's target through the card's CardMultiplierData. A predicate limits the multiplier to
 * cards whose element equals this card's element. Deactivation sets the multiplier back to 1 with
 * the same predicate and then notifies the deck at end of frame.
 */
using Data;
using System;
using UnityEngine;

public class BuffElementEffect : HandSkillEffect
{
    public BuffElementEffect(EffectContext context, Data.HandSkillDefinition definition) : base(context, definition)
    {
        ElementPredicate = (GameObject card) =>
        {
            if (card == null)
            {
                return false;
            }

            var cardPopulator = card.GetComponent<CardPopulator>();

            // The element is read from the card data each time the predicate runs, so a changed
            // element changes which cards match. No card matches while this card's element is
            // None, even a card whose own element is None.
            if (Element != Data.Element.None && cardPopulator.CardElement == Element)
            {
                return true;
            }

            return false;
        };
    }


    protected Data.Element Element
    {
        get
        {
            return Context.CardData.CardElement;
        }
    }


    protected float Multiplier
    {
        get
        {
            return EffectDefinition.Parameter;
        }
    }


    protected Predicate<GameObject> ElementPredicate { get; set; }


    /// <summary>
    /// Refreshing reapplies the current parameter through the same path as activation.
    /// </summary>
    public override void RefreshMultipliers()
    {
        OnActivated();
    }


    protected override void OnActivated()
    {
        var multiplierData = Context.CardObject.GetComponent<CardMultiplierData>();
        multiplierData.SetMultiplier(EffectData.Target, Multiplier, ElementPredicate);
    }


    protected override void OnDeactivated()
    {
        var multiplierData = Context.CardObject.GetComponent<CardMultiplierData>();
        multiplierData.SetMultiplier(EffectData.Target, 1f, ElementPredicate);

        Utilities.InvokeEndOfFrame(Context.CardObject.GetComponent<CardAnimEvents>().Deck, "OnHandSkillDeactivated");
    }
}
