/*
 * Binds a string to a tk2dTextMesh, showing null as an empty string and returning the displayed
 * text from Value.
 */
using UnityEngine;

namespace Assets.TK2DEasyBinding.Bindings
{
    public class tk2dTextBinding : tk2dBinding
    {
        protected tk2dTextMesh textMesh;

        public override void Init()
        {
            textMesh = GetComponent<tk2dTextMesh>();
        }

        public override void Set(object value)
        {
            Set((string)value);
        }

        public void Set(string value)
        {
            textMesh.text = value ?? string.Empty;
        }

        public override object Value()
        {
            return textMesh.text;
        }
    }
}
