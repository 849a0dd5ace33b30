using Data;
using System;
using UnityEngine;

public class BuffRarityEffect : HandSkillEffect
{
    public BuffRarityEffect(EffectContext context, Data.HandSkillDefinition definition) : base(context, definition)
    {
        RarityPredicate = (GameObject card) =>
        {
            if (card == null)
            {
                return false;
            }

            var cardPopulator = card.GetComponent<CardPopulator>();

            // There is no None exclusion here, unlike the element buff. Any card whose rarity
            // equals this card's rarity matches.
            if (cardPopulator.Card.Rarity == Rarity)
            {
                return true;
            }

            return false;
        };
    }


    protected Data.CardRarity Rarity
    {
        get
        {
            return Context.CardData.Card.Rarity;
        }
    }


    protected float Multiplier
    {
        get
        {
            return EffectDefinition.Parameter;
        }
    }


    protected Predicate<GameObject> RarityPredicate { get; set; }


    public override void RefreshMultipliers()
    {
        OnActivated();
    }


    protected override void OnActivated()
    {
        var multiplierData = Context.CardObject.GetComponent<CardMultiplierData>();
        multiplierData.SetMultiplier(EffectData.Target, Multiplier, RarityPredicate);
    }


    protected override void OnDeactivated()
    {
        var multiplierData = Context.CardObject.GetComponent<CardMultiplierData>();
        // Resetting to 1 with the same predicate undoes the value set in OnActivated for the cards
        // that predicate matches.
        multiplierData.SetMultiplier(EffectData.Target, 1f, RarityPredicate);

        Utilities.InvokeEndOfFrame(Context.CardObject.GetComponent<CardAnimEvents>().Deck, "OnHandSkillDeactivated");
    }
}
