/*
 * Binds a string to a Unity UI Text component, showing null as an empty string; any non-string
 * value fails the cast in Set(object).
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.TK2DEasyBinding.Bindings
{
    public class UnityUITextBinding : tk2dBinding
    {
        private Text textMesh;

        public override void Init()
        {
            textMesh = GetComponent<Text>();
        }

        public override void Set(object value)
        {
            Set((string)value);
        }

        void Set(string value)
        {
            textMesh.text = value ?? string.Empty;
        }

        public override object Value()
        {
            return textMesh.text;
        }
    }
}
