/*
 * Stores current and maximum health, clamps damage at zero and heals at the maximum. It raises
 * OnHealthChanged with the signed amount actually applied, which each method also returns.
 */
using UnityEngine;

[RequireComponent(typeof(HealthAnimationComponent))]
[RequireComponent(typeof(HealthEffectComponent))]
public class HealthComponent : MonoBehaviour
{
    public int MaxHealth
    {
        get;
        set;
    }

    public int CurrentHealth
    {
        get;
        set;
    }
        
    public HealthAnimationComponent Animator
    {
        get { return GetComponent<HealthAnimationComponent>(); }
    }

    public HealthEffectComponent Effects
    {
        get { return GetComponent<HealthEffectComponent>(); }
    }

    /// <summary>
    /// This is float division, so MaxHealth 0 yields NaN or infinity instead of throwing.
    /// </summary>
    public float Percentage
    {
        get
        {
            return (float)CurrentHealth / (float)MaxHealth;
        }
    }

    public event System.Action<HealthComponent, int> OnHealthChanged;

    public int Damage(int damage)
    {
        // Overkill clamps: 200 damage at 160 health leaves 0, reports -160 and returns 160.
        if (damage > CurrentHealth)
        {
            int actual = CurrentHealth;
            CurrentHealth = 0;
            FireOnHealthChangedEvent(-actual);
            return actual;
        }
        CurrentHealth -= damage;
        FireOnHealthChangedEvent(-damage);
        return damage;
    }

    public int Heal(int heal)
    {
        // Healing 50 at 180 of 200 fills to 200, reports 20 and returns 20.
        if (CurrentHealth + heal > MaxHealth)
        {
            int actual = MaxHealth - CurrentHealth;
            CurrentHealth = MaxHealth;
            FireOnHealthChangedEvent(actual);
            return actual;
        }
        CurrentHealth += heal;
        FireOnHealthChangedEvent(heal);
        return heal;
    }

    public bool IsDead()
    {
        // Damage stops at 0, so only exactly 0 counts as dead; a negative value assigned directly
        // would not.
        return CurrentHealth == 0;
    }

    private void FireOnHealthChangedEvent(int delta)
    {
        if (OnHealthChanged != null)
        {
            OnHealthChanged(this, delta);
        }
    }
}
