/*
 * Binding that switches dragging by enabling its drag-item component and remembers the last value
 * for Value.
 */
using UnityEngine;

namespace Assets.TK2DEasyBinding.Bindings
{
    public class tk2dUIDragItemBinding : tk2dBinding
    {
        private bool currentValue;
        public tk2dUIDragItem Component;

        public void Set(bool value)
        {
            Component.enabled = value;
            currentValue = value;
        }

        public override void Init()
        {
        }

        public override object Value()
        {
            return currentValue;
        }

        public override void Set(object value)
        {
            // Only a boxed bool is accepted; any other type throws on the cast.
            Set((bool)value);
        }
    }
}
