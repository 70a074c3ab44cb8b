/*
 * Binds an Action to a tk2dUIItem's OnRelease event; each Set unsubscribes every action set
 * before, so only the newest fires, and Value stays the base null.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace Assets.TK2DEasyBinding.Bindings
{
    public class tk2dOnReleaseBinding : tk2dBinding
    {
        private tk2dUIItem tk2dUiItem;
        private readonly List<Action> delegates = new List<Action>();

        public override void Init()
        {
            tk2dUiItem = GetComponent<tk2dUIItem>();
        }

        public override void Set(object value)
        {
            Set((Action)value);
        }

        public void Set(Action action)
        {
            delegates.ForEach(a => tk2dUiItem.OnRelease -= a);
            tk2dUiItem.OnRelease += action;
            delegates.Add(action);
        }
    }
}
