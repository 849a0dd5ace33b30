/*
 * Base for card hand skills. Subclasses supply OnActivated and OnDeactivated, while this class
 * handles the shared multiplier exchange between cards. Each card's CardMultiplierData holds its
 * deck Index and the GivenMultipliers it offers to every index, and each CardMultiplierCollection
 * holds ReceivedMultipliers indexed by giver. The animation step writes given values into the
 * receivers' slots, reapplies them through BattleEffect.AddBaseMultipliers, and shows the change
 * in rounded damage as an attaboy.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class HandSkillEffect
{
    protected HandSkillEffect(EffectContext context, Data.HandSkillDefinition definition)
    {
        Context = context;
        EffectDefinition = definition;
    }


    public EffectContext Context { get; set; }
    public Data.HandSkillDefinition EffectDefinition { get; private set; }
    public Data.HandSkill EffectData { 
        get 
        { 
            // Looked up from the database on every access, keyed by the definition's type.
            Data.HandSkillData data = Data.Database.Instance.GetData<Data.HandSkillData>();
            return data[EffectDefinition.Type];
        } 
    }
    public bool IsActive { get; protected set; }

    public virtual void ActivateEffect()
    {
        // A repeat call is only warned about; OnActivated still runs again.
        if(IsActive)
        {
            Debug.LogWarning("This effect has already been activated and it is trying to activate again");
        }

        IsActive = true;
        OnActivated();
    }


    public virtual void ActivateAnimation(GameDeck deck)
    {
        // The order is the icon first, then this card, then the other cards, and only then is the
        // deck told the skill activated.
        ActivateIconAnimation();
        ActivatePrimaryAnimation(deck);
        ActivateSecondaryAnimation(deck);

       deck.OnHandSkillActivated();
    }

    // Actives the little white icons
    public virtual void ActivateIconAnimation()
    {
        string animationName = EffectData.ImageActivationAnimation;
        if (!string.IsNullOrEmpty(animationName))
        {
            CardEffectAnimations animation = Context.CardObject.GetComponent<CardEffectAnimations>();
            animation.HandSkillIcon.Play(animationName);
        }
    }

    protected virtual void ActivatePrimaryAnimation(GameDeck deck)
    {
        CardEffectAnimations animation = Context.CardObject.GetComponent<CardEffectAnimations>();
        CardMultiplierData data = Context.CardObject.GetComponent<CardMultiplierData>();

        // A card reads its own given value at its own index; 1 means no change, so nothing is
        // applied or shown.
        float multiplier = data.GivenMultipliers[data.Index];
        if (multiplier != 1)
        {
            CardMultiplierCollection multipliers = Context.CardObject.GetComponent<CardMultiplierCollection>();
            multipliers.ReceivedMultipliers[data.Index] = multiplier;

            EffectContainer container = Context.CardObject.GetComponent<EffectContainer>();
            BattleEffect battleEffect = container.PlaySkill;

            int beforeDamage = battleEffect.CalculatedDamage;
            // Example: damage 100 with received [1, 1, 1] and this card (index 0) giving 1.5
            // becomes [1.5, 1, 1]; before is 100, after is 150, and the attaboy shows 50. The
            // array is edited in place, which AddBaseMultipliers tolerates by copying it.
            battleEffect.AddBaseMultipliers(multipliers.ReceivedMultipliers);
            int afterDamage = battleEffect.CalculatedDamage;

            int value = afterDamage - beforeDamage;
            animation.Attaboys.SetDamage(value);
            animation.TriggerAttaboy();
        }
    }

    // Activate the catchups on the other cards in the deck
    protected virtual void ActivateSecondaryAnimation(GameDeck deck)
    {
        List<GameObject> otherCards = deck.GetAllOtherCards(Context.CardObject);
        CardMultiplierData thisData = Context.CardObject.GetComponent<CardMultiplierData>();

        for(int i = 0; i < otherCards.Count; ++i)
        {
            CardMultiplierData otherData = otherCards[i].GetComponent<CardMultiplierData>();

            // Reads what this card gives the other card's index and writes it into the other
            // card's received slot for this card's index.
            float multiplier = thisData.GivenMultipliers[otherData.Index];
            if (multiplier != 1)
            {
                CardMultiplierCollection multipliers = otherCards[i].GetComponent<CardMultiplierCollection>();
                multipliers.ReceivedMultipliers[thisData.Index] = multiplier;
                EffectContainer container = otherCards[i].GetComponent<EffectContainer>();
                BattleEffect battleEffect = container.PlaySkill;

                int beforeDamage = battleEffect.CalculatedDamage;
                battleEffect.AddBaseMultipliers(multipliers.ReceivedMultipliers);
                int afterDamage = battleEffect.CalculatedDamage;

                int value = afterDamage - beforeDamage;
                // Because multiplier cards don't have outputs, we don't have to trigger an attaboy
                // - If the data is valid, we simply refresh.
                if(container.HandSkill == null || container.HandSkill.EffectData.SkillType != Data.HandSkillType.Stealth)
                {
                    
                    CardEffectAnimations animation = otherCards[i].GetComponent<CardEffectAnimations>();
                    animation.Attaboys.SetDamage(value);
                    animation.TriggerAttaboy();
                }
                else
                {
                    otherCards[i].GetComponent<CardPopulator>().RefreshDamage();
                }
            }
        }
    }

    public void ActivateCatchups(GameDeck deck, GameObject otherCard)
    {
        // Applies the same per-card step as ActivateSecondaryAnimation to a single card passed in.
        int index = otherCard.GetComponent<CardMultiplierData>().Index;

        CardMultiplierData thisData = Context.CardObject.GetComponent<CardMultiplierData>();

        float multiplier = thisData.GivenMultipliers[index];
        if (multiplier != 1)
        {
            CardMultiplierCollection multipliers = otherCard.GetComponent<CardMultiplierCollection>();
            multipliers.ReceivedMultipliers[thisData.Index] = multiplier;
            EffectContainer container = otherCard.GetComponent<EffectContainer>();
            BattleEffect battleEffect = container.PlaySkill;

            int beforeDamage = battleEffect.CalculatedDamage;
            battleEffect.AddBaseMultipliers(multipliers.ReceivedMultipliers);
            int afterDamage = battleEffect.CalculatedDamage;

            int value = afterDamage - beforeDamage;

            // Because multiplier cards don't have outputs, we don't have to trigger an attaboy
            // - If the data is valid, we simply refresh.
            if (container.HandSkill == null || container.HandSkill.EffectData.SkillType != Data.HandSkillType.Stealth)
            {
                CardEffectAnimations animation = otherCard.GetComponent<CardEffectAnimations>();
                animation.Attaboys.SetDamage(value);
                animation.TriggerAttaboy();
            }
            else
            {
                otherCard.GetComponent<CardPopulator>().RefreshDamage();
            }
        }
    }

    public virtual void RefreshMultipliers()
    {
    }

    public virtual void DeactivateEffect()
    {
        // As with activation, a repeat call only warns, and OnDeactivated still runs.
        if(!IsActive)
        {
            Debug.LogWarning("This effect has already been deactivated and it is trying to deactivate again");
        }

        IsActive = false;
        OnDeactivated();
    }

    protected abstract void OnActivated();
    protected abstract void OnDeactivated();
}
