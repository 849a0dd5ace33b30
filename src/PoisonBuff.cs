using UnityEngine;

/// <summary>
/// Harms the poisoned side (the context's target) once a turn for a number of turns.
/// </summary>
public class PoisonBuff : Buff
{
    /// <summary>Makes a poison lasting durationTurns turns that deals damagePerTurn each turn.</summary>
    public PoisonBuff(BuffContext context, int durationTurns, float damagePerTurn) : base(context, BuffType.Negative)
    {
        TurnExpiry = durationTurns;
        DamagePerTurn = damagePerTurn;
    }

    /// <summary>Turns left before the poison ends.</summary>
    public int TurnExpiry { get; private set; }

    /// <summary>Damage dealt each turn.</summary>
    public float DamagePerTurn { get; private set; }

    /// <summary>
    /// Deals the turn's damage to the poisoned side through its health animation and counts a
    /// turn down; the poison expires when no turn is left.
    /// </summary>
    public override bool OnTick()
    {
        bool animating = false;
        TargetableComponent target = Context.Target;
        int damage = Mathf.RoundToInt(DamagePerTurn);
        if (damage > 0 && target.Health.CurrentHealth > 0)
        {
            target.Health.Animator.StartDamageAnimation(damage);
            animating = true;
        }

        TurnExpiry--;
        if (TurnExpiry <= 0)
        {
            Deactivate();
        }
        return animating;
    }
}
