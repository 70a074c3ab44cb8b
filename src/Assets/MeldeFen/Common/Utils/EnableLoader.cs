/*
 * On Awake, switches on every descendant object, inactive ones included, that carries the empty
 * EnableOnLoad marker component.
 */
using System.Linq;
using UnityEngine;

namespace Assets.MeldeFen.Common.Utils
{
    public class EnableLoader : MonoBehaviour
    {
        private void Awake()
        {
            // Passing true includes inactive children, and those are the ones this needs to switch
            // on.
            var components = gameObject.GetComponentsInChildren(typeof(Transform), true);
            var allActivated = components.Where(o => o.gameObject.GetComponent<EnableOnLoad>() != null);
            foreach (var component in allActivated)
            {
                component.gameObject.SetActive(true);
            }
        }
    }

    public class EnableOnLoad : MonoBehaviour
    {
        
    }
}
