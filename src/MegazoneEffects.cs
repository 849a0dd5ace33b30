/*
 * Loads and spawns the megazone visual effects for the monster. MegazoneVFX must be assigned
 * before Load or any play call. PlayAura spawns the aura and keeps it, and PlayEffect sends that
 * aura to its outro before spawning the attack effect. ApplyDamage starts the city's health damage
 * animation using the interactions manager's current damage.
 */
using Data;
using UnityEngine;

public class MegazoneEffects : MonoBehaviour
{
    public DeferredInstantiation DynamicObjects;

    public MonsterMegazoneVFX MegazoneVFX { get; set; }

    private GameObject Aura { get; set; }

    public void Load()
    {
        MegazoneVFX.Aura.LoadAs<GameObject>(true);
        MegazoneVFX.Attack.LoadAs<GameObject>(true);
    }

    public void PlayAura()
    {
        DynamicObjects.Instantiate(MegazoneVFX.Aura, (GameObject obj) =>
        {
            // Aura is set only when this callback runs, so a PlayEffect call before then finds it
            // null and skips the outro.
            Aura = obj;
        });
    }

    public void PlayEffect()
    {
        if (Aura != null)
        {
            Aura.GetComponent<Animator>().Play("outro");
            // Cleared so that a second PlayEffect call does not replay the outro on the same aura.
            Aura = null;
        }

        DynamicObjects.Instantiate(MegazoneVFX.Attack);
    }

    public void ApplyDamage()
    {
        GameContext gameContext = GameContext.Instance;
        TargetableComponent target = gameContext.City.GetComponent<TargetableComponent>();

        HealthAnimationComponent animator = target.Health.Animator;
        MegazoneInteractionsManager manager = gameContext.InteractionsManager.Megazone;

        // Read at call time, so it reflects every interaction multiplier and any saviour zeroing
        // applied so far.
        int damage = manager.Damage;

        {
            animator.StartDamageAnimation(damage);
        }
    }
}
