using UnityEngine;

/// <summary>
/// An effect that lasts on a BuffList: it can change the damage of battle effects, tick once a
/// turn and expire.
/// </summary>
public class Buff
{
    /// <summary>
    /// Whether the buff helps or harms its holder. Negative buffs show the poisoned state.
    /// </summary>
    public enum BuffType
    {
        Positive,
        Negative
    }

    /// <summary>
    /// What made the buff.
    /// </summary>
    public enum BuffOrigin
    {
        Card,
        City,
        Monster
    }

    /// <summary>
    /// Makes a buff of the given kind for the given context.
    /// </summary>
    public Buff(BuffContext context, BuffType type = BuffType.Positive)
    {
        Context = context;
        Type = type;
    }

    /// <summary>Who made the buff, on whom, and where it came from.</summary>
    public BuffContext Context { get; private set; }

    /// <summary>Whether the buff helps or harms.</summary>
    public BuffType Type { get; private set; }

    /// <summary>True once deactivated; BuffList.RemoveExpiredBuffs then drops it.</summary>
    public bool Expired { get; private set; }

    /// <summary>
    /// Marks the buff expired. It stays in its list until RemoveExpiredBuffs runs.
    /// </summary>
    public void Deactivate()
    {
        Expired = true;
    }

    /// <summary>Called when the buff is added to a list.</summary>
    public virtual void OnActivated()
    {
    }

    /// <summary>Called when the buff is removed from its list.</summary>
    public virtual void OnDeactivated()
    {
    }

    /// <summary>
    /// Called once a turn in the status phase. Returns true when it started a health animation,
    /// whose end moves the battle timeline on.
    /// </summary>
    public virtual bool OnTick()
    {
        return false;
    }

    /// <summary>Raises the manager's activation event for this buff.</summary>
    public void FireOnActivatedEvent(BuffEventManager manager)
    {
        if (manager != null)
        {
            manager.FireActivation(this, Context);
        }
    }

    /// <summary>Raises the manager's deactivation event for this buff.</summary>
    public void FireOnDeactivatedEvent(BuffEventManager manager)
    {
        if (manager != null)
        {
            manager.FireDeactivation(this, Context);
        }
    }

    /// <summary>
    /// Factor this buff applies to the damage of the given effect; 1 leaves it unchanged.
    /// </summary>
    public virtual float GetDamageMultiplier(BattleEffect effect)
    {
        return 1f;
    }

    /// <summary>
    /// Whether the effect is played by the holder of this buff (the buff's user).
    /// </summary>
    protected bool IsOwnEffect(BattleEffect effect)
    {
        return effect.Context != null && Context != null && effect.Context.User == Context.User;
    }
}
