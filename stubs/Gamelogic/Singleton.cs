// Stand-in for the Gamelogic Grids plug-in (not the real library): Singleton<T>, the scene's one T.
using UnityEngine;

namespace Gamelogic
{
    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T instance;

        /// <summary>
        /// The scene's T, found once and kept while it lives (found again once it is destroyed).
        /// Null, with a logged error, when the scene has none.
        /// </summary>
        public static T Instance
        {
            get
            {
                Object kept = instance;
                if (kept == null)
                {
                    instance = FindObjectOfType(typeof(T)) as T;
                    kept = instance;
                    if (kept == null)
                    {
                        instance = null;
                        Debug.LogError("An instance of " + typeof(T) + " is needed in the scene, but there is none.");
                    }
                }
                return instance;
            }
        }
    }
}
