/*
 * Loads a prefab from Resources by path, asynchronously or synchronously as DeviceQualityManager
 * decides, and with AutoReplace keeps one instance of it as a child of this object.
 * LoadResourceAsync either reuses an asset that is already loaded or restarts the Load coroutine,
 * which stores the asset, calls CreateObject when AutoReplace is set and finishes in LoadComplete.
 * OnResourceLoaded reports the asset, possibly null, and OnObjectReplaced reports the current
 * instance.
 */
using UnityEngine;
using System.Collections;

public class ResourceAsyncLoader : MonoBehaviour 
{
    public delegate void ResourceLoaded(ResourceAsyncLoader loader, GameObject result);

    [Tooltip("Resource prefab to load")]
    [RuntimeResource]
    public string ResourcePath;

    [Tooltip("On load completion, automatically destroy previous object and instantiate loaded one as a child of this object")]
    public bool AutoReplace;

    [Tooltip("If AutoReplace is on, set the layers recursively on the loaded object to match this one")]
    public bool ReplaceLayer;

    [Tooltip("Load the Resource when the scene begins")]
    public bool LoadOnStart;

    [Tooltip("Unload unused resources once the load has been completed")]
    public bool AutoUnloadUnused = true;
    public event ResourceLoaded OnResourceLoaded;
    public event ResourceLoaded OnObjectReplaced;

    public float Progress {
        get 
        {
            // Reports the most recent async request, which stays referenced after it finishes;
            // returns 1 before any async load.
            if (m_loadingRequest != null) 
            {
                return m_loadingRequest.progress;
            }
            return 1.0f;
        }
    
    }

    string m_loadedResource;
    GameObject m_resourceObject;
    Coroutine m_currentRoutine;
    ResourceRequest m_loadingRequest;
    GameObject m_instanceObject;

    public bool RequiresReload { 
        get 
        {           
            // True after ResourcePath changes, or when there is no instance, including once a
            // destroyed instance makes Unity's null check succeed.
            return m_loadedResource != ResourcePath || m_instanceObject == null;
        }
    }

    /// <summary>
    /// Set when m_instanceObject was made from the current m_resourceObject; while it holds,
    /// CreateObject skips instantiating.
    /// </summary>
    private bool m_instanceCurrent;

	// Use this for initialization
	void Start () 
    {
        m_loadedResource = string.Empty;
        if (LoadOnStart) 
        {
            LoadResourceAsync();
        }
	}

    public void CopyFrom(ResourceAsyncLoader other)
    {
        ResourcePath = other.ResourcePath;
        AutoReplace = other.AutoReplace;
        ReplaceLayer = other.ReplaceLayer;
        LoadOnStart = other.LoadOnStart;
        AutoUnloadUnused = other.AutoUnloadUnused;

        // Runtime state is copied as well, so both loaders then refer to the same instance, asset
        // and request.
        m_loadedResource = other.m_loadedResource;
        m_resourceObject = other.m_resourceObject;
        m_currentRoutine = other.m_currentRoutine;
        m_loadingRequest = other.m_loadingRequest;
        m_instanceObject = other.m_instanceObject;
        m_instanceCurrent = other.m_instanceCurrent;
    }

    public void LoadResourceAsync()
    {
        // Fast path: the same asset is already loaded and only its instance is gone, so it is
        // instantiated again without reloading.
        if(m_loadedResource == ResourcePath && AutoReplace && m_instanceObject == null && m_resourceObject)
        {
            m_instanceCurrent = false;
            CreateObject();
            return;
        }

        // A new request cancels any load still running, so that load's completion never overwrites
        // the newer path's result.
        if (m_currentRoutine != null) 
        {
            StopCoroutine(m_currentRoutine);
            m_currentRoutine = null;
        }

        m_loadedResource = ResourcePath;
        m_instanceCurrent = false;
        m_resourceObject = null;

        if(string.IsNullOrEmpty(m_loadedResource))
        {
            // An empty path clears the auto-managed instance, reports null to OnObjectReplaced,
            // and completes with a null asset without starting the coroutine.
            if(AutoReplace && m_instanceObject != null)
            {
                GameObject.Destroy(m_instanceObject);
                m_instanceObject = null;

                if (OnObjectReplaced != null) 
                {
                    OnObjectReplaced(this, m_instanceObject);
                }
            }
            m_resourceObject = null;
            LoadComplete();
            return;
        }

        m_currentRoutine = StartCoroutine(Load());
    }

    public void CreateObject()
    {
        if (m_resourceObject && !m_instanceCurrent)
        {
            if (m_instanceObject != null) 
            {
                GameObject.Destroy(m_instanceObject);
            }

            m_instanceCurrent = true;
            m_instanceObject = GameObject.Instantiate(m_resourceObject) as GameObject;
            m_instanceObject.transform.SetParent(transform, false);
            if (ReplaceLayer)
            {
                m_instanceObject.SetLayerRecursively(gameObject.layer);
            }
        }
        // Fires on every call, even when the asset is missing or the instance was already current.
        if (OnObjectReplaced != null) 
        {
            OnObjectReplaced(this, m_instanceObject);
        }
    }

    public void DestroyObject()
    {
        if(m_instanceObject != null)
        {
            Object.Destroy(m_instanceObject);
        }
    }

    IEnumerator Load()
    {
        if (PersistentObjectComponent<DeviceQualityManager>.Instance.UseAsyncLoading)
        {   // Async loading
            m_loadingRequest = Resources.LoadAsync<GameObject>(m_loadedResource);
            {
                yield return m_loadingRequest;

                m_resourceObject = m_loadingRequest.asset as GameObject;
            }
        }
        else
        {   // Sync loading
            m_resourceObject = Resources.Load<GameObject>(m_loadedResource);
            // Waiting one frame means completion is reported after the frame that started the
            // load, not inside the starting call.
            yield return null;
        }

        // A failed load leaves m_resourceObject null, which skips instantiation but still reaches
        // LoadComplete.
        if (m_resourceObject != null && AutoReplace)
        {
            CreateObject();
        }

        LoadComplete();
    }

    void LoadComplete()
    {
        if (OnResourceLoaded != null) 
        {
            OnResourceLoaded(this, m_resourceObject);
        }        
        if (AutoUnloadUnused)
        {
            Resources.UnloadUnusedAssets();
        }
        m_currentRoutine = null;
    }
}
