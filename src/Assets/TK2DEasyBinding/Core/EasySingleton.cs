/*
 * Finds the scene object of type T on first access and caches it in a static field. If none
 * exists, it logs an error, returns null and searches again next time.
 */
using UnityEngine;

namespace Assets.TK2DEasyBinding.Core
{
    public class EasySingleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        protected static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = (T)FindObjectOfType(typeof(T));
                    if (instance == null)
                    {
                        Debug.LogError("An instance of " + typeof(T) +
                                       " is needed in the scene, but there is none.");
                    }
                }
                return instance;
            }
        }
    }
}
