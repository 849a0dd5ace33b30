/*
 * A hand skill that, from its second activation onward, gives the card a random element other than
 * its current one and None, then resets its play skill damage. NumActivatedTurns counts
 * activations since the last deactivation. The first activation only increments it, and
 * ShouldActivateAnimation becomes true once the count passes 1. Deactivation restores the element
 * recorded at construction and clears the counter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ElementChangeEffect : HandSkillEffect
{
    public ElementChangeEffect(EffectContext context, Data.HandSkillDefinition definition) : base(context, definition)
    {
        // The original element is taken from the card definition. The element that changes is
        // CardData.CardElement.
        OriginalElement = context.CardData.Card.Element;
        NumActivatedTurns = 0;
    }


    public Data.Element OriginalElement { get; private set; }

    public int NumActivatedTurns
    {
        get;
        private set;
    }


    public bool ShouldActivateAnimation
    {
        get
        {
            return NumActivatedTurns > 1;
        }
    }


    /// <summary>
    /// Each call sets IsActive and runs OnActivated, so repeated activations each advance the
    /// counter and, after the first, change the element again.
    /// </summary>
    public override void ActivateEffect()
    {
        IsActive = true;
        OnActivated();
    }


    protected override void OnActivated()
    {
        if (NumActivatedTurns > 0)
        {
            List<Data.Element> availableElements = new List<Data.Element>(Enum.GetValues(typeof(Data.Element)).Cast<Data.Element>());
            availableElements.Remove(Context.CardData.CardElement);
            availableElements.Remove(Data.Element.None);

            // The pick excludes both the current element and None, so the element differs from the
            // previous turn.
            Context.CardData.CardElement = availableElements.GetRandom();

            EffectContainer effects = Context.CardObject.GetComponent<EffectContainer>();
            // Damage is reset after the new element is set.
            effects.PlaySkill.ResetDamage();
        }

        NumActivatedTurns += 1;
    }


    public override void ActivateAnimation(GameDeck deck)
    {
        CardLocator cardLocator = Context.CardObject.GetComponentInParent<CardLocator>();
        ResourcesObject[] ownResources = deck.HandSkillLibrary.GetResources(EffectData.Resource);

        // With no resource, the deck is still notified at end of frame, so the flow goes on
        // without the animation.
        if (ownResources != null && ownResources.Length > 0)
        {
            PersistentObjectComponent<AudioManager>.Instance.PlaySFX("BattleAudio:SFX/UI/Cards/ColorChange");

            ResourcesObject ownResource = ownResources[0];
            GameObject instance = GameResourcesObject.Instantiate(ownResource, cardLocator.transform);
            ElementChangeEffectAnimEvents animEvents = instance.GetComponentInChildren<ElementChangeEffectAnimEvents>();
            animEvents.Populator = Context.CardData;
            // With a resource, the deck is notified only when the spawned animation reports it has
            // finished.
            animEvents.OnEffectFinishedCallback = () =>
            {
                deck.OnElementChangeHandSkillActivated();
            };
        }
        else
        {
            Utilities.InvokeEndOfFrame(deck, "OnElementChangeHandSkillActivated");
        }
    }


    protected override void OnDeactivated()
    {
        Context.CardData.CardElement = OriginalElement;

        NumActivatedTurns = 0;
        Utilities.InvokeEndOfFrame(Context.CardObject.GetComponent<CardAnimEvents>().Deck, "OnHandSkillDeactivated");
    }
}
