/*
 * Binding that shows or hides its game object from a bool, optionally inverted so one property can
 * show one object and hide another.
 */
using UnityEngine;

namespace Assets.TK2DEasyBinding.Bindings
{
    public class tk2dVisibilityBinding : tk2dBinding
    {
        public bool Inverted;
        private bool currentValue;

        public void Set(bool value)
        {
            if (Inverted)
            {
                value = !value;
            }
            gameObject.SetActive(value);
            // This stores the applied active state, not the requested one, and Value inverts it
            // back. With Inverted set, Set(true) deactivates the object while Value still returns
            // true.
            currentValue = value;
        }

        public override void Init()
        {
            currentValue = gameObject.activeSelf;
        }

        public override object Value()
        {
            if (Inverted)
            {
                return (!currentValue);
            }

            return currentValue;
        }

        public override void Set(object value)
        {
            Set((bool)value);
        }
    }
}
