/*
 * Binds an Action to a tk2dUIItem's OnClick event so that only the latest action stays subscribed,
 * and reports that action through Value.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace Assets.TK2DEasyBinding.Bindings
{
    public class tk2dOnClickBinding : tk2dBinding
    {
        private tk2dUIItem tk2dUiItem;
        private Action currentValue;
        private readonly List<Action> delegates = new List<Action>();

        public override void Init()
        {
            tk2dUiItem = GetComponent<tk2dUIItem>();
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
            // Every action ever set is unsubscribed before the new one is added. Removing a
            // delegate that is no longer subscribed does nothing, and the list grows with each
            // Set.
            delegates.ForEach(a => tk2dUiItem.OnClick -= a);
            tk2dUiItem.OnClick += action;
            delegates.Add(action);
            currentValue = action;
        }
    }
}
