/*
 * Binds a Color to whichever of a tk2d text mesh and sprite exist on the object, setting both when
 * both are present; the value must be a boxed Color.
 */
using UnityEngine;

namespace Assets.TK2DEasyBinding.Bindings
{
    public class tk2dColorBinding : tk2dBinding
    {
        private tk2dTextMesh textMesh;
        private tk2dBaseSprite sprite;

        public override void Init()
        {
            textMesh = GetComponent<tk2dTextMesh>();
            sprite = GetComponent<tk2dBaseSprite>();
        }

        public override void Set(object value)
        {
            Set((Color)value);
        }

        public void Set(Color value)
        {
            if (textMesh != null)
                textMesh.color = value;

            if (sprite != null)
                sprite.color = value;
        }
    }
}
