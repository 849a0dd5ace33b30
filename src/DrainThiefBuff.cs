using UnityEngine;

/// <summary>
/// Steals an opposing Drain attack: the attack does no damage and the holder heals instead.
/// </summary>
public class DrainThiefBuff : Buff
{
    /// <summary>Makes a drain thief buff; parameter is the share of the stolen damage healed.</summary>
    public DrainThiefBuff(BuffContext context, float parameter) : base(context)
    {
        Parameter = parameter;
    }

    /// <summary>Share of the stolen damage that the holder heals.</summary>
    public float Parameter { get; private set; }

    /// <summary>Damage of the stolen attack.</summary>
    public int StolenDamage { get; private set; }

    /// <summary>
    /// Records the damage of the attack being stolen (before it is set to zero).
    /// </summary>
    public void SetDamage(BattleEffect effect)
    {
        StolenDamage = effect.CalculatedDamage;
    }

    /// <summary>
    /// Heals the holder by the stolen share. Returns true when a heal animation started (its end
    /// moves the battle timeline on); false at full health or with nothing to heal.
    /// </summary>
    public bool ApplyDrain(TargetableComponent target)
    {
        HealthComponent health = target.Health;
        int amount = Mathf.RoundToInt(StolenDamage * Parameter);
        if (amount > 0 && health.CurrentHealth < health.MaxHealth)
        {
            health.Animator.StartHealAnimation(amount);
            health.Effects.SpawnEffect("drain", health.Effects.BarLocator, false);
            return true;
        }
        return false;
    }
}
