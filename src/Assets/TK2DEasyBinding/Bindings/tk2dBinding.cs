/*
 * Base for bindings that push a value onto a component on the same object: Init caches the
 * component, Set applies the value, and Value reads it back, null by default.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Assets.TK2DEasyBinding.Bindings
{
    public abstract class tk2dBinding : MonoBehaviour
    {
        private readonly List<tk2dBinding> list = new List<tk2dBinding>();
        public string Path;

        public virtual object Value()
        {
            return null;
        }

        public abstract void Init();

        public abstract void Set(object value);

        /// <summary>
        /// Applies the value to this binding first, then to each added binding in the order it was
        /// added.
        /// </summary>
        public void SetAll(object value)
        {
            Set(value);
            list.ForEach(binding => binding.Set(value));
        }

        public void Add(tk2dBinding tk2DBinding)
        {
            list.Add(tk2DBinding);
        }
    }
}
