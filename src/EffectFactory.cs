/*
 * Builds the effect objects attached to each card. Both create methods gather the card, user and
 * target components into a fresh EffectContext and pick an effect class from the card's skill
 * type. The factory registers itself in GameContext on Awake so decks can reach it, and its own
 * GameObject supplies the BuffList used as global effects. Play skills always get an effect,
 * falling back to the base PlaySkillEffect, while hand skills of unlisted types get null.
 */
using UnityEngine;

public class EffectFactory : MonoBehaviour
{
    void Awake()

    {
        // GameDefenseDeck reads this reference in its Start to build each card's effects.
        GameContext.Instance.EffectFactory = this;
    }

    void OnDestroy()
    {
        GameContext context = GameContext.Instance;
        // GameContext may already be gone during teardown, so the reference is cleared only when
        // it still exists.
        if(context != null)
        {
            context.EffectFactory = null;
        }
    }

    // Since the effects don't work like MonoBehaviours, we store our effect references on prefabs
    public BattleEffect CreatePlaySkillEffect(GameObject cardObject, GameObject user, GameObject target)
    {
        EffectContext context = new EffectContext();
        // Global buffs are read from the BuffList on the factory's own GameObject.
        context.GlobalEffects = gameObject.GetComponent<BuffList>();
        context.User = user.GetComponent<TargetableComponent>();
        context.Target = target.GetComponent<TargetableComponent>();
        context.CardObject = cardObject;
        context.CardData = cardObject.GetComponent<CardPopulator>();

        // The BattleEffect is returned with no damage set; ResetDamage must be called before its
        // damage values mean anything.
        BattleEffect battleEffect = new BattleEffect();
        battleEffect.Context = context;
        battleEffect.Effect = GetPlaySkillEffect(context, context.CardData.Card.PlaySkill);

        return battleEffect;
    }

    private PlaySkillEffect GetPlaySkillEffect(EffectContext context, Data.PlaySkillDefinition definition)
    {
        PlaySkillEffect effect = null;
        switch(definition.Type)
        {
            case Data.PlaySkillType.PoisonBlue:
            case Data.PlaySkillType.PoisonRed:
            case Data.PlaySkillType.PoisonGreen:
            // All four poison colours share one class and receive the same definition.
            case Data.PlaySkillType.PoisonYellow: effect = PoisonEffect.Create(context, definition); break;
            case Data.PlaySkillType.Drain: effect = DrainEffect.Create(context, definition); break;
            case Data.PlaySkillType.Provoke: effect = ProvokeEffect.Create(context, definition); break;
            case Data.PlaySkillType.Saviour: effect = SaviourEffect.Create(context, definition); break;
            case Data.PlaySkillType.Haste: effect = HasteEffect.Create(context, definition); break;
            case Data.PlaySkillType.DrainThief: effect = DrainThiefEffect.Create(context, definition); break;
            case Data.PlaySkillType.PoisonBlocker: effect = PoisonBlockerEffect.Create(context, definition); break;
            case Data.PlaySkillType.MegazoneCharge: effect = MegazoneChargeEffect.Create(context, definition); break;
            case Data.PlaySkillType.Switcheroo: effect = SwitcherooEffect.Create(context, definition); break;
            case Data.PlaySkillType.ExperienceBoost: effect = ExperienceBoostEffect.Create(context, definition); break;
        }

        // Covers play-skill types with no case above, and a Create call that returns null.
        if(effect == null)
        {
            return new PlaySkillEffect(definition);
        }

        return effect;
    }

    public HandSkillEffect CreateHandSkillEffect(GameObject cardObject, GameObject user, GameObject target)
    {
        // Each call builds its own context, so a card's play and hand skills do not share one
        // EffectContext instance.
        EffectContext context = new EffectContext();
        context.GlobalEffects = gameObject.GetComponent<BuffList>();
        context.User = user.GetComponent<TargetableComponent>();
        context.Target = target.GetComponent<TargetableComponent>();
        context.CardObject = cardObject;
        context.CardData = cardObject.GetComponent<CardPopulator>();
        return GetHandSkillEffect(context, context.CardData.Card.HandSkill);
    }

    private HandSkillEffect GetHandSkillEffect(EffectContext context, Data.HandSkillDefinition definition)
    {
        HandSkillEffect effect = null;
        switch (definition.Type)
        {
            case Data.HandSkillType.ReverseElements: effect = new ReverseElementsEffect(context, definition); break;
            case Data.HandSkillType.Combust: effect = new CombustEffect(context, definition); break;
            case Data.HandSkillType.BuffBlueElement:
            case Data.HandSkillType.BuffRedElement:
            case Data.HandSkillType.BuffGreenElement:
            case Data.HandSkillType.BuffYellowElement: effect = new BuffElementEffect(context, definition); break;
            case Data.HandSkillType.BuffCommonRarity:
            case Data.HandSkillType.BuffUncommonRarity:
            case Data.HandSkillType.BuffRareRarity:
            case Data.HandSkillType.BuffSuperRareRarity: effect = new BuffRarityEffect(context, definition); break;
            case Data.HandSkillType.Critical: effect = new CriticalEffect(context, definition); break;
            case Data.HandSkillType.ChargeUp: effect = new ChargeUpEffect(context, definition); break;
            case Data.HandSkillType.ElementChange: effect = new ElementChangeEffect(context, definition); break;
        }

        // Types with no case, such as Stealth, yield null, and callers check for a null HandSkill.
        return effect;
    }
}
