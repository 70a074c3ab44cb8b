/*
 * Binds a bool to the enabled state of the object's BoxCollider, optionally inverted.
 */
using UnityEngine;

namespace Assets.TK2DEasyBinding.Bindings
{
    public class tk2dEnableBoxColliderBinding : tk2dBinding
    {
        private bool currentValue;
        private BoxCollider component;
        public bool Inverted;

        public void Set(bool value)
        {
            if (Inverted)
            {
                value = !value;
            }
            component.enabled = value;
            // Stores the value after inversion, so Value reports the collider's state: with
            // Inverted set, Set(true) disables the collider and Value returns false.
            currentValue = value;
        }

        public override void Init()
        {
            component = gameObject.GetComponent<BoxCollider>();
        }

        public override object Value()
        {
            return currentValue;
        }

        public override void Set(object value)
        {
            Set((bool)value);
        }
    }
}
