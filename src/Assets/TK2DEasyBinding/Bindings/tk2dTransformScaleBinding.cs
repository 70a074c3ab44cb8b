/*
 * Binding that applies one number as the uniform x and y scale of its game object, keeping z at 1,
 * and reports the last value applied.
 */
using UnityEngine;

namespace Assets.TK2DEasyBinding.Bindings
{
    public class tk2dTransformScaleBinding : tk2dBinding
    {
        public float Scale;

        public void Set(float value)
        {
            gameObject.transform.localScale = new Vector3(value,value, 1.0f);
            Scale = value;
        }

        public override void Init()
        {
        }

        public override object Value()
        {
            return Scale;
        }

        public override void Set(object value)
        {
            // Text is parsed with float.Parse, which throws on unparsable input. Any other value
            // must be a boxed float, since a boxed int or double fails the cast.
            var stringValue = value as string;
            if (stringValue != null)
            {
                Set(float.Parse(stringValue));
            }
            else
            {
                Set((float)value);
            }
        }
    }
}
