/*
 * A play skill that poisons the effect's target for SkillParameter turns, rounded, with a damage
 * value equal to dealt damage times the definition's parameter. Any poison already on the target
 * is replaced.
 */
using Data;
using UnityEngine;

public class PoisonEffect : PlaySkillEffect
{
    private PoisonEffect(Data.PlaySkillDefinition definition) : base(definition)
    {
    }


    public PoisonBuff Buff { get; private set; }


    public override bool ActivateEffect(BattleEffect effect, GameObject opposingCard)
    {
        int duration = Mathf.RoundToInt(EffectData.SkillParameter);
        float buffDamage = effect.CalculatedDamage * EffectDefinition.Parameter;
        // For example, 20 damage with parameter 0.3 gives 6. Zero damage adds nothing and the
        // method returns false.
        if (buffDamage > 0)
        {
            BuffList targetBuffList = effect.Context.Target.BuffList;
            PoisonBuff existingBuff = targetBuffList.Get<PoisonBuff>();
            if(existingBuff != null)
            {
                // The old poison is marked deactivated before the new one is added.
                // RemoveExpiredBuffs runs afterward, the same pairing other effects use to drop a
                // deactivated buff.
                existingBuff.Deactivate();
            }

            PoisonBuff actualBuff = new PoisonBuff(effect.Context.ToBuffContext(), duration, effect.CalculatedDamage * EffectDefinition.Parameter);
            targetBuffList.AddBuff(actualBuff);
            targetBuffList.RemoveExpiredBuffs();
            // Buff keeps the most recently added poison.
            Buff = actualBuff;

            return true;
        }

        return false;
    }


    public static PoisonEffect Create(EffectContext context, Data.PlaySkillDefinition definition)
    {
        return new PoisonEffect(definition);
    }
}
