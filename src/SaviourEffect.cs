/*
 * A play skill that gives the user a SaviourBuff only when the user has none. It returns false
 * when one already exists.
 */
using Data;
using UnityEngine;

public class SaviourEffect : PlaySkillEffect
{
    private SaviourEffect(Data.PlaySkillDefinition definition) : base(definition)
    {
    }


    public override bool ActivateEffect(BattleEffect effect, GameObject opposingCard)
    {
        BuffList userBuffList = effect.Context.User.BuffList;
        // The check repeats here because a buff may have been added after Create ran. Unlike the
        // thief and blocker effects, this one does not advance the timeline.
        if (userBuffList.Contains<SaviourBuff>() == false)
        {
            SaviourBuff buff = new SaviourBuff(effect.Context.ToBuffContext());
            userBuffList.AddBuff(buff);

            return true;
        }

        return false;
    }


    public static SaviourEffect Create(EffectContext context, Data.PlaySkillDefinition definition)
    {
        // Only create this effect if one does not already exist
        BuffList userBuffList = context.User.BuffList;
        if (userBuffList.Contains<SaviourBuff>() == false)
        {
            return new SaviourEffect(definition);
        }

        return null;
    }
}
