/*
 * A play skill that always succeeds: it adds experience through the ExperienceBoostManager, shows
 * the boost effect at a locator on the card and plays a sound.
 */
using Data;
using UnityEngine;

public class ExperienceBoostEffect : PlaySkillEffect
{
    public ExperienceBoostEffect(Data.PlaySkillDefinition definition) : base(definition)
    {
        BoostPercentage = definition.Parameter;
    }


    public float BoostPercentage { get; private set; }
    public GameObject Effect { get; private set; }


    public override bool ActivateEffect(BattleEffect effect, GameObject opposingCard)
    {
        // Any attack card multiplier other than exactly 1, such as 1.5 or 0.5, counts as elemental
        // and uses the elemental locator. Only 1 uses the regular one.
        bool IsElementalMultiplier = GameContext.Instance.ElementManager.AttackCardMultiplier != 1f;

        CardAttaboys attaboys = effect.Context.CardObject.GetComponent<CardAttaboys>();
        Transform locator = IsElementalMultiplier ? attaboys.ExpBoostElementalLocator : attaboys.ExpBoostRegularLocator;

        ExperienceBoostManager boostManager = GameContext.Instance.ExperienceBoostManager;
        boostManager.AddExperience(effect, this);
        // The object returned by the manager is kept in Effect.
        Effect = boostManager.ShowEffect(locator);
        PersistentObjectComponent<AudioManager>.Instance.PlaySFX("BattleAudio:SFX/UI/Cards/Experience");

        return true;
    }


    public static ExperienceBoostEffect Create(EffectContext context, Data.PlaySkillDefinition definition)
    {
        return new ExperienceBoostEffect(definition);
    }
}
