/*
 * Binds an Action to a Unity UI Button click. Each Set replaces the runtime listeners with one
 * that first runs the shared static onClickOptional hook, if set, and then the action.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

namespace Assets.TK2DEasyBinding.Bindings
{
    public class UnityUIOnClickBinding : tk2dBinding
    {
        private Button button;
        private Action currentValue;
        public static Action onClickOptional = null;

        public override void Init()
        {
            button = GetComponent<Button>();
        }

        public override void Set(object value)
        {
            Set((Action)value);
        }

        public override object Value()
        {
            return currentValue;
        }

        public void Set(Action action)
        {
            // RemoveAllListeners clears only listeners added from code, so earlier Sets are
            // dropped while ones set in the Inspector stay.
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(() =>
            {
                if (onClickOptional != null)
                    onClickOptional();
                action();
            });
            currentValue = action;
        }
    }
}
