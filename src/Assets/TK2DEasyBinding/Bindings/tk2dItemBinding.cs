/*
 * Holds one list entry: the bound item, its AllBindings and the GameObject spawned for it.
 */
using Assets.TK2DEasyBinding.Core;

namespace Assets.TK2DEasyBinding.Bindings
{
    public class tk2dItemBinding
    {
        public object Item { get; set; }
        public AllBindings Bindings { get; set; }
        public UnityEngine.GameObject GameObject { get; set; }
    }
}
