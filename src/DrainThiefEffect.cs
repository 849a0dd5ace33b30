/*
 * A play skill that gives the user a DrainThiefBuff carrying the definition's parameter, keeping
 * at most one such buff on the user. The event timeline advances only when a buff is actually
 * added.
 */
using Data;
using System;
using UnityEngine;

public class DrainThiefEffect : PlaySkillEffect
{
    private DrainThiefEffect(Data.PlaySkillDefinition definition) : base(definition)
    {
    }


    public override bool ActivateEffect(BattleEffect effect, GameObject opposingCard)
    {
        BuffList userBuffList = effect.Context.User.BuffList;
        // Create already checked this. Checking again here means a buff added after creation still
        // blocks a second one, and the method returns false.
        if(userBuffList.Contains<DrainThiefBuff>() == false)
        {
            DrainThiefBuff buff = new DrainThiefBuff(effect.Context.ToBuffContext(), EffectDefinition.Parameter);
            userBuffList.AddBuff(buff);
            // The timeline advances only on this path. When the user already has the buff, nothing
            // moves.
            GameContext.Instance.Controller.EventTimelineManager.AdvanceCurrentTimeline();

            return true;
        }

        return false;
    }


    public static DrainThiefEffect Create(EffectContext context, Data.PlaySkillDefinition definition)
    {
        // Only create this effect if one does not already exist
        BuffList userBuffList = context.User.BuffList;
        if (userBuffList.Contains<DrainThiefBuff>() == false)
        {
            return new DrainThiefEffect(definition);
        }

        return null;
    }
}
