using UnityEngine;

/// <summary>
/// A side of the battle that effects can target: its buffs, health and critical multiplier.
/// GameCity and GameMonster fill it in Awake.
/// </summary>
public class TargetableComponent : MonoBehaviour
{
    /// <summary>Buffs on this side.</summary>
    public BuffList BuffList { get; set; }

    /// <summary>Health of this side.</summary>
    public HealthComponent Health { get; set; }

    /// <summary>Damage factor of this side's critical hits.</summary>
    public float CriticalHitMultiplier { get; set; }
}
