/*
 * A play skill that puts a ProvokeBuff on the effect's target, not the user, only when the target
 * has none. Unlike the blocker and thief effects, it does not advance the event timeline.
 */
using Data;
using System;
using UnityEngine;

public class ProvokeEffect : PlaySkillEffect
{
    private ProvokeEffect(Data.PlaySkillDefinition definition) : base(definition)
    {
    }


    public override bool ActivateEffect(BattleEffect effect, GameObject opposingCard)
    {
        BuffList targetBuffList = effect.Context.Target.BuffList;
        // The check repeats at activation because a buff may have been added after Create ran.
        if(targetBuffList.Contains<ProvokeBuff>() == false)
        {
            ProvokeBuff buff = new ProvokeBuff(effect.Context.ToBuffContext());
            targetBuffList.AddBuff(buff);

            return true;
        }

        return false;
    }


    public static ProvokeEffect Create(EffectContext context, Data.PlaySkillDefinition definition)
    {
        // Only create this effect if one does not already exist
        BuffList buffList = context.Target.BuffList;
        if (buffList.Contains<ProvokeBuff>() == false)
        {
            return new ProvokeEffect(definition);
        }

        return null;
    }
}
