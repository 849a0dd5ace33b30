/*
 * A play skill that heals the user by a fraction of the damage its battle effect dealt. It returns
 * true only when the heal animation and drain effect start.
 */
using Data;
using UnityEngine;

public class DrainEffect : PlaySkillEffect
{
    private DrainEffect(Data.PlaySkillDefinition definition) : base(definition)
    {
    }


    public override bool ActivateEffect(BattleEffect effect, GameObject opposingCard)
    {
        int actualDamage = effect.CalculatedDamage;
        if (actualDamage > 0)
        {
            HealthComponent healthComponent = effect.Context.User.Health;

            // For example, 30 damage with parameter 0.5 heals 15. Amounts that round to 0 heal
            // nothing.
            int amount = Mathf.RoundToInt(actualDamage * EffectDefinition.Parameter);
            // A user already at full health gets no heal and no effect, and the method returns
            // false.
            if(amount > 0 && healthComponent.CurrentHealth < healthComponent.MaxHealth)
            {
                healthComponent.Animator.StartHealAnimation(amount);
                healthComponent.Effects.SpawnEffect("drain", healthComponent.Effects.BarLocator, false);

                return true;
            }
        }

        return false;
    }


    /// <summary>
    /// The factory returns null for cards with no damage, so such cards get no drain effect at all.
    /// </summary>
    public static DrainEffect Create(EffectContext context, Data.PlaySkillDefinition definition)
    {
        // Only create this effect if it deals damage
        if(context.CardData.Card.Damage > 0)
        {
            return new DrainEffect(definition);
        }

        return null;
    }
}
