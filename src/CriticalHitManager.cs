/*
 * Registers itself in GameContext and rolls for critical hits. The chance starts at the base value
 * and is multiplied by the Chance of each CriticalBuff on the effect's user.
 */
using UnityEngine;

public class CriticalHitManager : MonoBehaviour
{
    public float CriticalHitBaseChance;
    
    public bool Enabled { get; set; }
    
    private void Awake()
    {
        GameContext.Instance.CriticalHitManager = this;
        
        Enabled = true;
    }
    
    private void OnDestroy()
    {
        GameContext context = GameContext.Instance;
        // The context can already be gone during teardown, so the null check avoids a dereference
        // here.
        if (context != null)
        {
            context.CriticalHitManager = null;
        }
    }
    
    public bool ApplyCriticalHit(BattleEffect currentEffect)
    {
        if (Enabled)
        {
            float chance = CriticalHitBaseChance;
            CriticalBuff[] criticals = currentEffect.Context.User.BuffList.GetAll<CriticalBuff>();
            foreach (CriticalBuff buff in criticals)
            {
                // With a base of 0.1 and buffs of 2 and 1.5, the chance is 0.3. With no buffs the
                // base value is used.
                chance *= buff.Chance;
            }
            
            if (Random.Range(0.0f, 1.0f) < chance)
            {
                return true;
            }
        }
        
        return false;
    }
}
