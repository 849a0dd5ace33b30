/*
 * Groups signage resources by SignageType and hands them out without repeats. Each GetSign call
 * removes a random entry from that type's list, so a type runs out after as many calls as it had
 * resources. CityBuildingManager.CreateSignage builds one collection per city and calls GetSign
 * for each chosen sign locator.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Used to cache CityResources for a specific rarity.
/// </summary>
public class CitySignageCollection  
{
    public CitySignageCollection(CitySignageResource[] signageResources)
    {
        this.Signage = new Dictionary<SignageType, List<CitySignageResource>>();
        foreach(var resource in signageResources)
        {
            var type = resource.Type;
            if(!this.Signage.ContainsKey(type))
            {
                this.Signage.Add(type, new List<CitySignageResource>());    
            }

            this.Signage[type].Add(resource);
        }
    }

    public Dictionary<SignageType, List<CitySignageResource>> Signage {get; private set;}
    private CitySignageResource[] Resources {get;set;}

    public CitySignageResource GetSign(SignageType type)
    {
        // A null return means no sign of that type is left, and the caller then skips that
        // locator.
        if(!this.Signage.ContainsKey(type))
        {
            return null;
        }

        var resources = this.Signage[type];

        if(resources.Count == 0)
        {
            return null;
        }

        var resource = resources.RemoveRandom();

        return resource;
    }
}
