/*
 * Serializable resource path that loads its asset through Resources.Load with optional caching,
 * plus extension methods that instantiate it as a GameObject, optionally under a parent.
 */
using System;
using UnityEngine;

[Serializable]
public class ResourcesObject
{
    public string ResourcePath;
	
	protected UnityEngine.Object m_loadedObject;
	
	public T LoadAs<T>(bool retainReferenceForUnload = true) where T : UnityEngine.Object
	{
		T obj = null;
		// Once an object is cached, the path is not loaded again; the cast yields null if the
		// cache holds a different type.
		if(m_loadedObject == null)
		{
			obj = Resources.Load<T>(ResourcePath);

            // Without retention, every call loads again and Unload has nothing to release.
            if (retainReferenceForUnload)
            {
                m_loadedObject = obj;
            }
		}
		else
		{
			obj = m_loadedObject as T;
		}
		
		return obj;
	}
	
	public void Unload()
	{
		if (m_loadedObject != null)
		{
			// Resources.UnloadAsset is called only for assets that are neither GameObjects nor
			// Components; for those, only the reference is dropped.
			if (m_loadedObject.GetType() != typeof(GameObject))
			{
				if (!m_loadedObject.GetType().IsSubclassOf(typeof(Component)))
				{
					Resources.UnloadAsset(m_loadedObject);
				}
			}
		}
		
		m_loadedObject = null;
	}

	public bool IsValid()
	{
        // A null path passes; only an exactly empty string fails.
        return ResourcePath != string.Empty;
	}
}

public static class GameResourcesObject
{
    public static GameObject Instantiate(this ResourcesObject resourcesObject)
    {
        if(resourcesObject == null || !resourcesObject.IsValid())
        {   // No resources object, or not valid, bail
            return null;
        }
        GameObject obj = resourcesObject.LoadAs<GameObject>();
        return UnityEngine.GameObject.Instantiate(obj) as GameObject;
    }

    public static GameObject Instantiate(this ResourcesObject resourcesObject, Transform parent)
    {
        if(resourcesObject == null || !resourcesObject.IsValid())
        {   // No resources object, or not valid, bail
            return null;
        }
        GameObject gameObj = Instantiate(resourcesObject);
        if (parent != null) 
        {
            gameObj.transform.SetParent(parent, false);
        }

        return gameObj;
    }
}
