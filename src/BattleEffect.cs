/*
 * Tracks the damage a card's play skill will deal as one running float. It starts at the card's
 * base damage and is scaled by stacked factors: base, elemental, effect, buff, interaction and
 * critical. Each factor that can be reapplied is stored, so its old value can be divided out
 * before the new one is multiplied in, and one factor can change without recomputing the others.
 * Context must be set and ResetDamage called first; hand skills feed base multipliers in through
 * AddBaseMultipliers.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleEffect
{

    /// <summary>
    /// Pairs a buff with the multiplier it reported for a given effect, captured once at
    /// construction so the same value can later be divided back out.
    /// </summary>
    public class BuffMultiplier
    {
        public BuffMultiplier(BattleEffect effect, Buff buff)
        {
            Buff = buff;
            Multiplier = buff.GetDamageMultiplier(effect);
        }

        public Buff Buff { get; set; }
        public float Multiplier { get; set; }
    }

    public BattleEffect()
    {
        BuffMultipliers = new List<BuffMultiplier>();
    }
    public EffectContext Context { get; set; }
    public PlaySkillEffect Effect { get; set; }
    public float[] BaseMultipliers { get; private set; }
    public float ElementalMultiplier { get; private set; }
    public float EffectMultiplier { get; private set; }
    public List<BuffMultiplier> BuffMultipliers { get; private set; }
    public InteractionResult InteractionResult { get; private set; }
    public bool CriticalHit { get; private set; }
	public bool Saviour { get; private set; }
    public bool DrainThief { get; private set; }

    // Round the float value to the nearest int value.
    public int CalculatedDamage { get { return Mathf.RoundToInt(m_calculatedDamage); } }
    public float RawCalculatedDamage { get { return m_calculatedDamage; } }
	
    private float m_calculatedDamage { get; set; }

    public void ResetDamage()
    {        
        // Starts from the card's unscaled damage and sets every factor back to neutral; buff
        // multipliers are the only factor reapplied, read from the current buff lists.
        m_calculatedDamage = Context.CardData.Card.Damage;
        BaseMultipliers = new float[0];
        ElementalMultiplier = 1f;
        EffectMultiplier = 1f;
        BuffMultipliers.Clear();
        InteractionResult = null;
        CriticalHit = false;
		Saviour = false;
        DrainThief = false;

        // Automatically add the existing buff multipliers to the new damage amount
        AddBuffMultipliers();
    }

    /// <summary>
    /// Replaces the whole set of base multipliers: damage 200 with base [2] and new [1.5, 1] gives
    /// 200 / 2 = 100, then 100 * 1.5 * 1 = 150.
    /// </summary>
    public void AddBaseMultipliers(float[] multipliers)
    {
        // "revert" the base
        foreach(float multiplier in BaseMultipliers)
        {
            m_calculatedDamage /= multiplier;
        }

        // Copied because callers pass arrays they later edit in place; without the copy the revert
        // step would divide by the new values instead of the ones actually applied.
        BaseMultipliers = multipliers.Clone() as float[];

        // apply the new base
        foreach(float multiplier in BaseMultipliers)
        {
            m_calculatedDamage *= multiplier;
        }
    }

    public void AddElementalMultiplier(float multiplier)
    {
        ElementalMultiplier = multiplier;
        m_calculatedDamage *= ElementalMultiplier;
    }

    public void AddEffectMultipliers()
    {
        // "revert" the old calculation
        m_calculatedDamage /= EffectMultiplier;
        
        if(Effect != null)
        {
            // With no Effect, the previous multiplier is divided out and multiplied back in,
            // leaving damage unchanged.
            EffectMultiplier = Effect.GetDamageMultiplier();
        }

        m_calculatedDamage *= EffectMultiplier;

        // Automatically add buff multipliers to the effect
        AddBuffMultipliers();
    }

    public void AddBuffMultipliers()
    {
        // "revert" the old calculations
        foreach(BuffMultiplier buff in BuffMultipliers)
        {
            // Zero multipliers are skipped to avoid dividing by zero; damage already scaled by
            // zero stays zero.
            if(buff.Multiplier != 0f)
            {
                m_calculatedDamage /= buff.Multiplier;
            }
        }
        BuffMultipliers.Clear();

        // Sort new calculations
        foreach(Buff buff in Context.User.BuffList)
        {
            // Buffs are collected again from the user, the target and the global list, in that
            // order, and each is asked for its multiplier against this effect's current state.
            BuffMultipliers.Add(new BuffMultiplier(this, buff));
        }
        foreach(Buff buff in Context.Target.BuffList)
        {
            BuffMultipliers.Add(new BuffMultiplier(this, buff));
        }
        foreach(Buff buff in Context.GlobalEffects)
        {
            BuffMultipliers.Add(new BuffMultiplier(this, buff));
        }

        foreach(BuffMultiplier buff in BuffMultipliers)
        {
            m_calculatedDamage *= buff.Multiplier;
        }
    }

    public void AddInteraction(InteractionResult result)
    {
        InteractionResult = result;
        if(InteractionResult != null)
        {
            // A null result only clears the stored interaction and leaves the damage as it is.
            m_calculatedDamage *= InteractionResult.GetValue(Context.CardData.Card);
        }
    }

    public void AddCriticalHit(float criticalMultiplier)
    {
        m_calculatedDamage *= criticalMultiplier;
        CriticalHit = true;
    }

    public void AddSaviourMultiplier()
    {
        // Damage forced to zero cannot be brought back by the divide-out steps of the other
        // methods; only ResetDamage restores it.
        m_calculatedDamage = 0f;
        Saviour = true;
    }

    public void AddDrainThiefMultiplier()
    {
        m_calculatedDamage = 0f;
        DrainThief = true;
    }

}

public class EffectContext
{
    public BuffList GlobalEffects { get; set; }     // These have to do with the game state
    public TargetableComponent User { get; set; }
    public TargetableComponent Target { get; set; }
    public GameObject CardObject { get; set; }
    public CardPopulator CardData { get; set; }

    /// <summary>
    /// The buff context of a card's effect: same lists and targets, origin Card.
    /// </summary>
    public BuffContext ToBuffContext()
    {
        return new BuffContext { GlobalEffects = GlobalEffects, User = User, Target = Target, Origin = Buff.BuffOrigin.Card };
    }
}
