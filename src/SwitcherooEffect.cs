/*
 * On activation, this play skill records its own calculated damage and the opposing card's.
 * Deactivation clears both values and removes any SwitcherooBuff from the user and from the
 * target.
 */
using Data;
using UnityEngine;

public class SwitcherooEffect : PlaySkillEffect
{
    public SwitcherooEffect(Data.PlaySkillDefinition definition) : base(definition)
    {
    }


    public int ThisDamage { get; private set; }
    public int OtherDamage { get; private set; }


    public override bool ActivateEffect(BattleEffect thisEffect, GameObject opposingCard)
    {
        // The opposing card must carry an EffectContainer. Its play skill supplies OtherDamage.
        BattleEffect otherEffect = opposingCard.GetComponent<EffectContainer>().PlaySkill;

        ThisDamage = thisEffect.CalculatedDamage;
        OtherDamage = otherEffect.CalculatedDamage;

        return true;
    }


    public override void DeactivateEffect(BattleEffect thisEffect)
    {
        ThisDamage = 0;
        OtherDamage = 0;

        // Each list is handled separately, so a buff on only one side is still removed.
        RemoveBuff(thisEffect.Context.User.BuffList);
        RemoveBuff(thisEffect.Context.Target.BuffList);
    }


    private void RemoveBuff(BuffList buffList)
    {
        // Removal marks the buff deactivated and then purges expired buffs, and it does nothing
        // when the list has no such buff.
        SwitcherooBuff buff = buffList.Get<SwitcherooBuff>();
        if (buff != null)
        {
            buff.Deactivate();
            buffList.RemoveExpiredBuffs();
        }
    }


    public static SwitcherooEffect Create(EffectContext context, Data.PlaySkillDefinition definition)
    {
        return new SwitcherooEffect(definition);
    }
}
