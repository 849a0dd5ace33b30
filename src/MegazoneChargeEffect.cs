/*
 * A play skill that turns a fraction of dealt damage into megazone points. For example, 40 damage
 * with parameter 0.25 adds 10 points.
 */
using Data;
using UnityEngine;

public class MegazoneChargeEffect : PlaySkillEffect
{
    private MegazoneChargeEffect(Data.PlaySkillDefinition definition) : base(definition)
    {
    }


    public override bool ActivateEffect(BattleEffect effect, GameObject opposingCard)
    {
        if(effect.CalculatedDamage > 0)
        {
            int pointsToAdd = Mathf.RoundToInt(effect.CalculatedDamage * EffectDefinition.Parameter);
            MegazonePointManager megazone = GameContext.Instance.MegazonePointManager;
            megazone.IncreaseMegazonePoints(pointsToAdd, megazone.OnNonInteractionPointsFinished);
        }

        // The method returns true even when no damage was dealt and no points were added.
        return true;
    }


    public static MegazoneChargeEffect Create(EffectContext context, Data.PlaySkillDefinition definition)
    {
        return new MegazoneChargeEffect(definition);
    }
}
