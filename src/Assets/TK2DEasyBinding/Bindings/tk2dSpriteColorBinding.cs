/*
 * Binds a Color to the object's tk2d sprite and does nothing when no sprite is present; the value
 * must be a boxed Color, and Value stays null.
 */
using UnityEngine;

namespace Assets.TK2DEasyBinding.Bindings
{
    public class tk2dSpriteColorBinding : tk2dBinding
    {
        private tk2dBaseSprite sprite;

        public override void Init()
        {
            sprite = GetComponent<tk2dBaseSprite>();
        }

        public override void Set(object value)
        {
            Set((Color)value);
        }

        public void Set(Color value)
        {
            if (sprite != null)
                sprite.color = value;
        }
    }
}
