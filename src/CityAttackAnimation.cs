/*
 * Stages the turret and effect for a city attack from a defense card. SpawnTurret picks the effect
 * and turret resources and stores them for the other methods. ShowTurret mounts the turret under
 * the tagged locator, and HideTurret starts its outro. Attack and Hit play animations and spawn
 * effects. Call SpawnTurret first, because the others read the stored pair.
 */
using UnityEngine;

public class CityAttackAnimation : MonoBehaviour
{
    public DeferredInstantiation DynamicObjects;
    public ResourcePairLibrary CityAttackEffects;
    public ResourceLibrary MiscEffectsLibrary;


    private AttackAnimationResource Resource { get; set; }

    private Transform TurretLocator { get; set; }
    private GameObject CurrentTurret { get; set; }
    private GameObject CurrentEffect { get; set; }


    private void Awake()
    {
        // Requires an object tagged "TurretLocator" in the scene when this component wakes.
        TurretLocator = GameObject.FindGameObjectWithTag("TurretLocator").transform;

        Resource        = new AttackAnimationResource();
        CurrentTurret   = null;
        CurrentEffect   = null;

    }

    public bool SpawnTurret(Data.DefenseCard cardData)
    {
        CurrentTurret = null;
        CurrentEffect = null;
        
        // The pair holds the effect at index 0 and the turret at index 1. If no pair is found, the
        // previously stored resources stay in place.
        var resources = CityAttackEffects.GetResources(cardData.Resource);

        if (resources == null)
        {
            Debug.LogError("Effect resource \"" + cardData.Resource + "\" not found! Defaulting to something else...");
            return false;
        }
        
        // Returns true only when the turret is valid. Otherwise the effect is still stored, the
        // turret is cleared and false is returned.
        if (resources[1].IsValid())
        {
            Resource.Effect = resources[0];
            Resource.Turret = resources[1];
            return true;
        }
        else
        {
            Resource.Effect = resources[0];
            Resource.Turret = null;
            return false;
        }
    }

    public GameObject ShowTurret()
    {
        if(Resource.Turret != null)
        {
            CurrentTurret = GameResourcesObject.Instantiate(Resource.Turret, TurretLocator);
        }
        else
        {
            CurrentTurret = null;
        }

        return CurrentTurret;
    }

    public bool HideTurret()
    {
        if (CurrentTurret != null)
        {
            var anim = CurrentTurret.GetComponentInChildren<Animator>();
            // The turret is only told to play "outro" and then released. After that, Attack and
            // Hit act as if no turret were mounted.
            anim.Play("outro");
            CurrentTurret = null;
            CurrentEffect = null;
            return true;
        }

        return false;
    }

    public void Attack()
    {
        if (CurrentTurret != null) // if turret is null it's centered and has no predetermined place to mount
        {
            Animator animator = CurrentTurret.GetComponentInChildren<Animator>();
            animator.Play("attack");
        }

        // The effect spawns asynchronously. CurrentEffect, its sound and its finish callback name
        // are set only once the object exists.
        DynamicObjects.Instantiate(Resource.Effect, (obj) =>
        {
            CurrentEffect = obj;
            var eventHandler = CurrentEffect.GetComponent<AttackEffectAnimEvents>();
            eventHandler.PlaySFX();
            eventHandler.Callback = "OnCityAttackEffectFinished";
        });
    }

    public void Hit()
    {
        if (CurrentTurret != null) // if turret is null it's centered and has no predetermined place to mount
        {
            var resource = MiscEffectsLibrary.GetResource("turret_hit01");
            DynamicObjects.Instantiate(resource, null);
        }
    }


    private class AttackAnimationResource
    {
        public ResourcesObject Turret { get; set; }
        public ResourcesObject Effect { get; set; }
    }
}
