/*
 * Scene singleton facade over the binding registry. Awake builds an AllBindings from this object's
 * own hierarchy, and each public call then names its target by a property expression that resolves
 * to a registered path. The setters for text, float, color, sprite, visibility and click forward
 * their value unchanged, so the binding found at that path decides how to apply it. The list calls
 * cast the found binding to tk2dItemsBinding and delegate to it to insert, remove, locate and
 * refresh items. Every call depends on the registry that Awake creates, so calls made before Awake
 * meet a null field.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using Assets.TK2DEasyBinding.Bindings;
using UnityEngine;

namespace Assets.TK2DEasyBinding.Core
{
    public class EasyBinding : EasySingleton<EasyBinding>, IBinding
    {
        public AllBindings bindings;

        private void Awake()
        {
            bindings = new AllBindings();
            // Only bindings under this object are registered. Calls for any other path are ignored
            // by the setters and give null from lookups.
            bindings.SetUp(gameObject);
        }

        public void SetText<T>(Expression<Func<T>> propertyExpression, string value)
        {
            SetAll(propertyExpression, value);
        }

        public void SetFloat<T>(Expression<Func<T>> propertyExpression, float value)
        {
            SetAll(propertyExpression, value);
        }

        public void SetColor<T>(Expression<Func<T>> propertyExpression, Color value)
        {
            SetAll(propertyExpression, value);
        }

        public void SetSprite<T>(Expression<Func<T>> propertyExpression, string value)
        {
            // A sprite name travels the same route as text, so the binding at this path must
            // accept a string.
            SetAll(propertyExpression, value);
        }

        public void Open<T>(Expression<Func<T>> propertyExpression)
        {
            // Open and Close only set visibility, so an inverted visibility binding hides its
            // object on Open and shows it on Close.
            SetVisible(propertyExpression, true);
        }

        public void Close<T>(Expression<Func<T>> propertyExpression)
        {
            SetVisible(propertyExpression, false);
        }

        public void SetVisible<T>(Expression<Func<T>> propertyExpression, bool isVisible)
        {
            SetAll(propertyExpression, isVisible);
        }

        public void SetOnClick<T>(Expression<Func<T>> propertyExpression, Action action)
        {
            SetAll(propertyExpression, action);
        }

        public void AddItem<T, ItemType>(Expression<Func<T>> itemsPathExpression, ItemType item)
        {
            // Appends at the end with no handler and a total of 0.
            AddItem(null, itemsPathExpression, 0, item);
        }

        public void AddItem<T, ItemType>(Expression<Func<T>> itemsPathExpression, int total, ItemType item)
        {
            AddItem(null, itemsPathExpression,total, item);
        }

        public void RemoveItem<T, ItemType>(Expression<Func<T>> itemsPathExpression,ItemType item)
        {
            // Every list call assumes the path names a tk2dItemsBinding. A different binding type
            // throws on this cast, and a missing path fails on the following call through null.
            tk2dItemsBinding binding = (tk2dItemsBinding)bindings.Get(itemsPathExpression);
            binding.RemoveItemBindingByItem(item);
            binding.UpdateAlignment(0);
        }

        public void SetItemsSpawner(tk2dUILayout prefabItem, Func<tk2dUILayout> spawner, Action<Transform> despawner)
        {
            // The spawner and despawner are applied to every list made from this prefab, not just
            // to one path.
            var itemsBindingsToChange = bindings.GetItemsBindings(prefabItem);
            itemsBindingsToChange.ForEach(binding =>
            {
                binding.Spawner = spawner;
                binding.Despawner = despawner;
            });
        }

        public void InsertItem<T, ItemType>(Expression<Func<T>> itemsPathExpression, int index, ItemType item, int total = 0, Action<AllBindings> handler = null)
        {
            var binding = (tk2dItemsBinding)bindings.Get(itemsPathExpression);
            // A negative index means append: with 3 items, an index of -1 becomes 3.
            index = index < 0 ? binding.ItemBindings.Count : index;
            binding.InsertItem(index, item, handler,total);
        }

        public void RestoreItemPosition<T, ItemType>(Expression<Func<T>> itemsPathExpression, ItemType item)
        {
            var binding = (tk2dItemsBinding)bindings.Get(itemsPathExpression);
            binding.RestoreItemPosition(item);
        }

        public Vector3 GetItemLocalPosition<T, ItemType>(Expression<Func<T>> itemsPathExpression, ItemType item)
        {
            var binding = (tk2dItemsBinding)bindings.Get(itemsPathExpression);
            return binding.GetItemLocalPosition(item);
        }

        public Vector3 GetItemGlobalPosition<T, ItemType>(Expression<Func<T>> itemsPathExpression, ItemType item)
        {
            var binding = (tk2dItemsBinding)bindings.Get(itemsPathExpression);
            return binding.GetItemGlobalPosition(item);
        }

        public Vector3 GetNewItemGlobalPosition<T>(Expression<Func<T>> itemsPathExpression)
        {
            var binding = (tk2dItemsBinding)bindings.Get(itemsPathExpression);
            // Asks where one more appended item would sit: with 4 items this is index 4 of a total
            // of 5.
            return binding.GetVirtualItemGlobalPosition(binding.ItemBindings.Count, binding.ItemBindings.Count + 1);
        }

        public Vector3 GetVirtualItemGlobalPosition<T>(Expression<Func<T>> itemsPathExpression,int index,int total)
        {
            var binding = (tk2dItemsBinding)bindings.Get(itemsPathExpression);
            return binding.GetVirtualItemGlobalPosition(index, total);
        }

        public int IndexOfItem<T, ItemType>(Expression<Func<T>> itemsPathExpression, ItemType item)
        {
            var binding = (tk2dItemsBinding)bindings.Get(itemsPathExpression);
            return binding.IndexOfItem(item);
        }

        public void Clear<T>(Expression<Func<T>> itemsPathExpression)
        {
            ((tk2dItemsBinding)bindings.Get(itemsPathExpression)).Clear();
        }

        public GameObject GameObject<T>(Expression<Func<T>> propertyExpression)
        {
            return bindings.Get(propertyExpression).gameObject;
        }

        public tk2dBinding GetBinding<T>(Expression<Func<T>> propertyExpression)
        {
            return bindings.Get(propertyExpression);
        }

        public Transform Transform<T>(Expression<Func<T>> propertyExpression)
        {
            return GameObject(propertyExpression).transform;
        }

        public Transform GetBindingObjectOfItem<T, ItemType>(Expression<Func<T>> itemsPathExpression, ItemType item, string inItemPath)
        {
            var binding = (tk2dItemsBinding)bindings.Get(itemsPathExpression);
            var index = binding.IndexOfItem(item);
            var itemBinding = binding.ItemBindings[index];
            // inItemPath is a plain path string looked up in that item's own registry, not in the
            // scene registry.
            return itemBinding.Bindings.Get(inItemPath).transform;
        }

        public GameObject GetItemObject<T, ItemType>(Expression<Func<T>> propertyExpression, ItemType item)
        {
            var binding = (tk2dItemsBinding)bindings.Get(propertyExpression);
            return binding.GetItemObject(item);
        }

        public Transform GetItemTransform<T, ItemType>(Expression<Func<T>> propertyExpression, ItemType item)
        {
            return GetItemObject(propertyExpression, item).transform;
        }

        public GameObject GetItemObjectByIndex<T>(Expression<Func<T>> propertyExpression, int index)
        {
            var binding = (tk2dItemsBinding)bindings.Get(propertyExpression);
            // The index is not range-checked here and must lie between 0 and the item count minus
            // 1.
            return binding.ItemBindings[index].GameObject;
        }

        public object GetItemByIndex<T>(Expression<Func<T>> propertyExpression, int index)
        {
            var binding = (tk2dItemsBinding)bindings.Get(propertyExpression);
            return binding.ItemBindings[index].Item;
        }

        public Transform GetItemTransformByIndex<T>(Expression<Func<T>> propertyExpression,int index)
        {
            return GetItemObjectByIndex(propertyExpression, index).transform;
        }

        public int GetItemsCount<T>(Expression<Func<T>> propertyExpression)
        {
            var binding = (tk2dItemsBinding)bindings.Get(propertyExpression);
            return binding.ItemBindings.Count;
        }

        public void UpdateItem<T, ItemType>(Expression<Func<T>> propertyExpression, ItemType item)
        {
            var binding = (tk2dItemsBinding)bindings.Get(propertyExpression);
            // Takes the first item binding whose item Equals the given one. With no match, Find
            // gives null, which SetItem logs before returning.
            SetItem(binding.ItemBindings.Find(itemBinding => itemBinding.Item.Equals(item)),item);
        }

        public object FindItem<T>(Expression<Func<T>> propertyExpression,Func<object,bool> func)
        {
            var binding = (tk2dItemsBinding)bindings.Get(propertyExpression);
            return binding.FindItem(func);
        }

        public ReturnType Value<ReturnType>(Expression<Func<object>> propertyExpression)
        {
            // The cast must match the boxed value, for example bool for a visibility binding; a
            // wrong ReturnType throws.
            return (ReturnType) ValueObject(propertyExpression);
        }

        private object ValueObject<T>(Expression<Func<T>> propertyExpression)
        {
            var binding = bindings.Get(propertyExpression);
            // A missing path gives null, which fails all three type tests and so throws this same
            // ArgumentException.
            if (!(binding is tk2dVisibilityBinding)
                && !(binding is tk2dOnClickBinding)
                && !(binding is tk2dTextBinding))
            {
                throw new ArgumentException(
                    "[EasyBinding Error] .Value() function supports only visibility, text and onClick bindings for now.");
            }
            return binding.Value();
        }

        private void AddItem<T,ItemType>(Action<AllBindings> handler,Expression<Func<T>> itemsPathExpression,int total, ItemType item)
        {
            var binding = (tk2dItemsBinding)bindings.Get(itemsPathExpression);
            // The current item count is the append position.
            InsertItem(itemsPathExpression, binding.ItemBindings.Count,item,total,handler);
        }

        private static void SetItem<ItemType>(tk2dItemBinding binding, ItemType item)
        {
            // Each public field of the item's runtime type is pushed into the item's own registry
            // under the field's name. A binding inside the item template receives a value only if
            // its path equals a field name, and properties are never copied.
            var infos = item.GetType().GetFields();
            if (binding == null)
            {
                Debug.LogError("[EasyBinding Error] Binding is null!");
                return;
            }

            var itemBindings = binding.Bindings;

            infos.ToList().ForEach(info => itemBindings.SetAll(info.Name, info.GetValue(item)));
        }

        private void SetAll<T>(Expression<Func<T>> propertyExpression, object value)
        {
            bindings.SetAll(propertyExpression, value);
        }

        public bool HasBinding(Expression<Func<object>> propertyExpression)
        {
            // True whenever any binding is registered for the path, whatever its type.
            return (bindings.Get(propertyExpression) != null);
        }
    }
}
