using UnityEngine;
using System.Collections.Generic;

// This class preloads objects in a scene, at the end of the frame it destroys them and itself
public class Preloader : MonoBehaviour
{
    List<GameObject> m_gameObjects = new List<GameObject>();
    
    public void Preload(GameObject objTemplate)
    {
        var go = Object.Instantiate(objTemplate) as GameObject;
        // Forced active, so awake-time setup runs even for templates saved as inactive.
        go.SetGameObjectActiveRecursively(true);
        go.transform.SetParent(gameObject.transform, false);

        m_gameObjects.Add(go);
    }
    
    public void Preload(List<GameObject> objsTemplate)
    {
        foreach (var objTemplate in objsTemplate)
        {
            Preload(objTemplate);
        }
    }

    void Awake()
    {
        this.InvokeEndOfFrame("DestroyAll");
    }

    void DestroyAll()
    {
        foreach (var go in m_gameObjects)
        {
            Object.Destroy(go);
        }

        // Removes only this component, not its GameObject.
        Object.Destroy(this);
    }
}
