using UnityEngine;

/// Central collection of persistent objects. Ensures only one set is every loaded and the colleciton objects persistent
/// are always called what we expect them to. Also restricts the number of objects that exist from
/// just being instantiated out the entire time something is alive.
public class PersistentObjects : MonoBehaviour
{
    static PersistentObjects s_instance = null;

    // we can get away with only lazily instantiating the singleton ONCE because
    // it is always persistent - it never changes.
    public static PersistentObjects Instance {
        get {
            // A found or newly created instance is marked DontDestroyOnLoad, so scene changes
            // never clear the cache.
            if( s_instance == null )
            {
                s_instance = FindObjectOfType< PersistentObjects >();
                if (s_instance == null)
                {
                    // Ensure that we actually create the resource into the game
                    GameObject gameObject = Instantiate( Resources.Load( "Application/PersistentObjects" ) ) as GameObject;
                    // Throws if the prefab at Application/PersistentObjects is missing or has no
                    // GameObject root.
                    s_instance = gameObject.GetComponent< PersistentObjects >();
                }

                DontDestroyOnLoad(s_instance.gameObject);
            }
            return s_instance;
        }
    }

    public static bool Exists()
    {
        return s_instance != null;
    }

    void Awake()
    {
        // Set once per app run, when the persistent object awakes.
        Application.targetFrameRate = 30;
    }

    /// <summary>
    /// Empty on purpose: calling it only forces the Instance getter to run.
    /// </summary>
    public void Touch()
    {
    }
}
