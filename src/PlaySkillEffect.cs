/*
 * The base class for play skills holds the definition. By default it leaves damage unchanged at 1
 * and does nothing on activation or deactivation. EffectData looks up the skill's database record
 * by definition type on every access.
 */
using Data;
using System;
using UnityEngine;

public class PlaySkillEffect
{
    public PlaySkillEffect(Data.PlaySkillDefinition definition)
    {
        EffectDefinition = definition;
    }


    public Data.PlaySkillDefinition EffectDefinition { get; private set; }


    public Data.PlaySkill EffectData
    {
        get
        {
            PlaySkillData effectData = Database.Instance.GetData<PlaySkillData>();
            return effectData[EffectDefinition.Type];
        }
    }


    public virtual float GetDamageMultiplier()
    {
        return 1f;
    }


    /// <summary>
    /// In the shown subclasses, ActivateEffect returns true when activation actually acted and
    /// false when it did nothing.
    /// </summary>
    public virtual bool ActivateEffect(BattleEffect effect, GameObject opposingCard)
    {
        return false;
    }


    public virtual void DeactivateEffect(BattleEffect thisEffect)
    {
    }
}
