/*
 * A play skill that gives the user a PoisonBlockerBuff and keeps at most one on the user. Both
 * creation and activation check for an existing buff, and the event timeline advances only when a
 * buff is added.
 */
using Data;
using UnityEngine;

public class PoisonBlockerEffect : PlaySkillEffect
{
    private PoisonBlockerEffect(Data.PlaySkillDefinition definition) : base(definition)
    {
    }


    public override bool ActivateEffect(BattleEffect effect, GameObject opposingCard)
    {
        // Only add the buff if one does not already exist
        BuffList userBuffList = effect.Context.User.BuffList;
        // Checking again at activation means a buff added after Create ran still blocks a
        // duplicate.
        if(userBuffList.Contains<PoisonBlockerBuff>() == false)
        {
            PoisonBlockerBuff buff = new PoisonBlockerBuff(effect.Context.ToBuffContext());
            userBuffList.AddBuff(buff);
            // The timeline advances only on this path. When a blocker already exists, nothing
            // moves.
            GameContext.Instance.Controller.EventTimelineManager.AdvanceCurrentTimeline();

            return true;
        }

        return false;
    }


    public static PoisonBlockerEffect Create(EffectContext context, Data.PlaySkillDefinition definition)
    {
        // Only create this effect if one does not already exist
        BuffList userBuffList = context.User.BuffList;
        if (userBuffList.Contains<PoisonBlockerBuff>() == false)
        {
            return new PoisonBlockerEffect(definition);
        }

        return null;
    }
}
