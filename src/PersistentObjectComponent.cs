using UnityEngine;

/// <summary>
/// Use to inherit for persistent components
/// </summary>
public class PersistentObjectComponent<T> : MonoBehaviour where T : PersistentObjectComponent<T>
{
    static T s_instance;

    public static T Instance
    {
        get
        {
            // The lookup runs only while no instance is cached. A missing component logs an error
            // and returns null, and it is searched for again next time.
            if(s_instance == null)
            {
                // Ensures the PO prefab is loaded.
                PersistentObjects.Instance.Touch();

                // There isn't an instance of this component yet, it has not been awakened.
                s_instance = FindObjectOfType< T >();

                if( s_instance == null )
                {
                    Debug.LogError( typeof( T ).ToString() + " does not exist! Check your PersistentObjects exist in the scene." );
                }
                else
                {
                    DontDestroyOnLoad(s_instance.gameObject);
                }
            }
            return s_instance;
        }
    }

    public static bool Exists()
    {
        return s_instance != null;
    }
}
