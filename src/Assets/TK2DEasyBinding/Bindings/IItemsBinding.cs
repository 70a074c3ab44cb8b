/*
 * Declares what a binding over a list of items must provide: its per-item bindings, callbacks that
 * create and remove item objects, and item insertion.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Assets.TK2DEasyBinding.Bindings;
using Assets.TK2DEasyBinding.Core;

namespace Assets.TK2DEasyBinding.Bindings
{
   public interface IItemsBinding
    {
        List<tk2dItemBinding> ItemBindings { get;  }
        Func<GameObject> Spawner { get; set; }
        Action<Transform> Despawner { get; set; }
        void InsertItem(int index, object item, Action<AllBindings> handler, int total);
    }
}
