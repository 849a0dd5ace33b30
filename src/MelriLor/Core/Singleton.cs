using UnityEngine;

namespace MelriLor.Core
{
    /// <summary>
    /// Base of a component of which one instance serves the whole game, reached through Instance.
    /// </summary>
    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T s_instance;

        /// <summary>
        /// The live instance: the one in the scene if there is one, otherwise a new one on its own
        /// kept GameObject.
        /// </summary>
        public static T Instance
        {
            get
            {
                if (s_instance == null)
                {
                    s_instance = FindObjectOfType<T>();

                    if (s_instance == null)
                    {
                        GameObject owner = new GameObject(typeof(T).Name);
                        s_instance = owner.AddComponent<T>();
                    }

                    DontDestroyOnLoad(s_instance.gameObject);
                }
                return s_instance;
            }
        }
    }
}
