/*
 * Spawns named effect prefabs from EffectsLibrary under a given locator and keeps persistent ones
 * by name, so RemoveEffect can destroy them later.
 */
using System.Collections.Generic;
using UnityEngine;

public class HealthEffectComponent : MonoBehaviour
{
    public GameObject AvatarLocator;
    public GameObject BarLocator;
    public ResourceLibrary EffectsLibrary;

    private Dictionary<string, GameObject> Effects
    {
        get;
        set;
    }

    private void Awake()
    {
        Effects = new Dictionary<string, GameObject>();
    }

    public void SpawnEffect(string name, GameObject locator, bool persists)
    {
        var resource = EffectsLibrary.GetResource(name);
        // A name already held as persistent is not spawned again. Non-persistent instances are
        // never recorded, so they can repeat and RemoveEffect never reaches them. An unknown name
        // does nothing.
        if (resource != null && !Effects.ContainsKey(name))
        {
            var instance = Instantiate(resource.LoadAs<GameObject>(true));
            instance.transform.SetParent(locator.transform, false);
            if (persists)
            {
                Effects.Add(name, instance);
            }
        }
    }

    public void RemoveEffect(string name)
    {
        GameObject instance = null;
        if (Effects.TryGetValue(name, out instance))
        {
            Destroy(instance);
            Effects.Remove(name);
        }
    }
}
