/*
 * Preloads effect prefabs listed in this object's resource libraries. On Start it instantiates
 * each selected resource once under the scene object tagged EffectTemplates, activates it and
 * disables its animation and auto-destroy components. DisableResources, scheduled through
 * Utilities.InvokeEndOfFrame, then destroys all the copies. Which entries load depends on
 * resourceLoadTrigger: either all of them, or only names used by a card in the attack or defence
 * deck. A service watcher attached before loading ends is counted in with AddService and released
 * with ServiceFinished once the copies are gone.
 */
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

public class EffectResourceLoader : MonoBehaviour
{
    public enum ResourceLoadTrigger
    {
        Always,
        IfInAttackDeck,
        IfInDefenseDeck
    }

    public ResourceLoadTrigger resourceLoadTrigger;

    private Transform m_effectTemplatesParent;
    private List<GameObject> m_effectTemplates;
    /// <summary>
    /// Resource paths already instantiated, so a prefab listed in several libraries or entries is
    /// created only once.
    /// </summary>
    private List<string> m_loadedResourcePaths;
    /// <summary>
    /// Set only after the template copies are destroyed; AttachServiceWatcher uses it to ignore
    /// watchers that arrive after there is nothing left to wait for.
    /// </summary>
    private bool m_isLoaded;
    private MCTServiceWatcher m_externalServiceWatcher; 
    
    private void Start()
    {
        if(gameObject.tag != "EffectLibrary")
        {
            UnityEngine.Debug.Log("Your Effect Library \"" + name + "\" needs an \"EffectLibrary\" tag!");
        }
        m_effectTemplates = new List<GameObject>();
        m_loadedResourcePaths = new List<string>();
        m_isLoaded = false;

        GameObject templatesObject = GameObject.FindGameObjectWithTag("EffectTemplates");
        // A missing parent is logged but loading still goes ahead; SetParent with null leaves the
        // copies at the scene root.
        m_effectTemplatesParent = templatesObject != null ? templatesObject.transform : null;


        if (m_effectTemplatesParent == null)
        {
            UnityEngine.Debug.LogError("Object with tag \"EffectTemplates\" is missing from the scene! Please add a tagged empty group to hold EffectTemplates.");
        }

        BaseResourceLibrary[] libraries = gameObject.GetComponents<BaseResourceLibrary>();
        foreach (BaseResourceLibrary lib in libraries)
        {
            Load(lib);
        }

        BaseResourceCollectionLibrary[] collectionLibraries = gameObject.GetComponents<BaseResourceCollectionLibrary>();
        foreach (BaseResourceCollectionLibrary lib in collectionLibraries)
        {
            Load(lib);
        }

        foreach (GameObject obj in m_effectTemplates)
        {
            // Activating first matters for the lookups below, because GetComponentsInChildren
            // without includeInactive skips inactive objects.
            obj.SetGameObjectActiveRecursively(true);
        }

        foreach (GameObject obj in m_effectTemplates)
        {
            // Auto-destroy, animation-event and Animator components are switched off on every
            // child, so the temporary copies stay inert until they are destroyed.
            this.SetComponentEnabled<AutoDestroyParticleSystem>(obj, false);
            this.SetComponentEnabled<AnimEvents>(obj, false);
            this.SetComponentEnabled<Animator>(obj, false);
        }

        //We can't destroy them right away for some reason, but this is pretty much equivalient.
        Utilities.InvokeEndOfFrame(this, "DisableResources");
    }

    void DisableResources()
    {
        foreach (GameObject obj in m_effectTemplates)
        {
            if (obj != null)
            {
                // The null check uses Unity's object test, so copies destroyed elsewhere are
                // passed over.
                Destroy(obj);
            }
        }

        m_effectTemplates.Clear();
        m_isLoaded = true;

        //Tell our waiter that were done.
        if (m_externalServiceWatcher != null)
        {
            m_externalServiceWatcher.ServiceFinished();
            m_externalServiceWatcher = null;
        }
    }

    void Load(BaseResourceLibrary library)
    {
        for (int i = 0; i < library.NamedResources.Length; ++i)
        {
            if (ShouldLoad(library.NamedResources[i].Name))
            {
                InstantiateTemplateEffect(library.NamedResources[i].Resource);
            }
        }
    }

    void Load(BaseResourceCollectionLibrary library)
    {
        for (int i = 0; i < library.Resources.Length; i++)
        {
            // A matching collection name loads every resource in that collection.
            if (ShouldLoad(library.Resources[i].Name))
            {
                for (int j = 0; j < library.Resources[i].Resources.Length; j++)
                {
                    InstantiateTemplateEffect(library.Resources[i].Resources[j]);
                }
            }
        }
    }

    bool ShouldLoad(string effectName)
    {
        // Always loads everything without touching the decks; the deck triggers need GameContext's
        // attack or defence deck filled by the time Start runs.
        if(resourceLoadTrigger == ResourceLoadTrigger.Always)
        {
            return true;
        }
        if(resourceLoadTrigger == ResourceLoadTrigger.IfInAttackDeck || resourceLoadTrigger == ResourceLoadTrigger.IfInDefenseDeck)
        {
            List<GameObject> deck;
            if(resourceLoadTrigger == ResourceLoadTrigger.IfInAttackDeck)
            {
                deck = GameContext.Instance.AttackDeck.Deck;
            }
            else
            {
                deck = GameContext.Instance.DefenseDeck.Deck;
            }

            foreach(GameObject cardObject in deck)
            {
                Data.Card card = cardObject.GetComponent<CardPopulator>().Card;
                // A card matches when its Resource string equals the library entry's Name exactly.
                if(card.Resource == effectName)
                {
                    return true;
                }
            }
        }

        return false;
    }

    private void InstantiateTemplateEffect(ResourcesObject resourceObject)
    {
        // Null or invalid resource objects are ignored, and a path seen before is skipped.
        if (resourceObject != null && resourceObject.IsValid())
        {
            if (false == m_loadedResourcePaths.Contains(resourceObject.ResourcePath))
            {
                GameObject obj = (GameObject)Instantiate(resourceObject.LoadAs<GameObject>(true));
                obj.transform.SetParent(m_effectTemplatesParent, false);

                m_effectTemplates.Add(obj);
                m_loadedResourcePaths.Add(resourceObject.ResourcePath);
            }
        }
    }

    public void AttachServiceWatcher(MCTServiceWatcher serviceWatcher)
    {
        // After loading has finished the watcher is not registered at all, so it never waits on a
        // ServiceFinished call.
        if (m_isLoaded) 
        {
            return;
        }
        m_externalServiceWatcher = serviceWatcher;
        m_externalServiceWatcher.AddService();
    }

    private void SetComponentEnabled<T>(GameObject obj, bool enabled) where T : Behaviour
    {
        T[] array = obj.GetComponentsInChildren<T>();
        foreach (T t in array)
        {
            t.enabled = enabled;
        }
    }
}
