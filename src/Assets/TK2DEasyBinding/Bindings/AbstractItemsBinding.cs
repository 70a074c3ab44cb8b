/*
 * Lays out one spawned child GameObject per bound item in a row, a column or a grid, and keeps
 * each child's name equal to its index in the binding list so that lookups by name always hit the
 * right object. InsertItem spawns and binds an object, shifts later children up one slot and
 * re-lays them out; RemoveItemBindingByItem does the reverse. Both also resize the subclass's
 * scrollable area and refresh the centering of the root transform. When a horizontal MaxTotalWidth
 * is set, the per-item step shrinks as items are added, so every child is re-placed after each
 * change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Assets.TK2DEasyBinding.Core;
using UnityEngine;

namespace Assets.TK2DEasyBinding.Bindings
{
    public abstract class AbstractItemsBinding : tk2dBinding, IItemsBinding
    {
        public float Interval;
        public bool IsHorizontal;
        public bool IsCentered;
        public int MaxColumns;
        public int MaxTotalWidth;

        /// <summary>
        /// Captured by Init; centering offsets the root from this point, so Init must run before
        /// any UpdateAlignment.
        /// </summary>
        private Vector3 initialPosition;

        /// <summary>
        /// Order matches the child names "0".."n-1"; every positioning method relies on that match.
        /// </summary>
        private readonly List<tk2dItemBinding> itemBindings = new List<tk2dItemBinding>();

        public abstract GameObject Prefab { get; }

        protected abstract void IncScrollableAreaLength();

        protected abstract void DecScrollableAreaLength();

        protected abstract void ResetScrollableArea();

        protected abstract float ItemWidth { get; }

        protected abstract float ItemHeight { get; }

        public Func<GameObject> Spawner { get; set; }

        public Action<Transform> Despawner { get; set; }

        public List<tk2dItemBinding> ItemBindings
        {
            get { return itemBindings; }
        }

        public Vector3 InitialPosition
        {
            get { return initialPosition; }
        }

        public float Side
        {
            get { return CalcSide(ItemBindings.Count); }
        }

        /// <summary>
        /// Step along the main axis; for example, ItemWidth 600, Interval 0, MaxTotalWidth 1200 and
        /// 3 items give 1800 &gt; 1200, so the step becomes 400.
        /// </summary>
        private float CalcSide(int itemsCount)
        {
            float side = (IsHorizontal ? ItemWidth : ItemHeight) + Interval;
            if (IsSideCanChange)
            {
                float totalWidth = itemsCount * side;
                if (totalWidth > MaxTotalWidth)
                {
                    return (float)MaxTotalWidth / itemsCount;
                }
            }
            return side;
        }

        protected float ContentLength()
        {
            if (MaxColumns > 0 && IsHorizontal)
            {
                // Rounds the row count up; for example, 7 items with MaxColumns 3 give 2 + 1 = 3
                // rows, each Side2 tall.
                int rows = ItemBindings.Count / MaxColumns + (ItemBindings.Count % MaxColumns > 0 ? 1 : 0);
                return rows * Side2;
            }
            return Side * ItemBindings.Count;
        }

        private bool IsSideCanChange
        {
            get { return MaxTotalWidth != 0 && IsHorizontal; }
        }

        /// <summary>
        /// Step along the cross axis, used as the row spacing in grid layouts.
        /// </summary>
        public float Side2
        {
            get { return (IsHorizontal ? ItemHeight : ItemWidth) + Interval; }
        }

        public override void Init()
        {
            initialPosition = transform.position;
        }

        [ContextMenu("Execute")]
        public void Reposition()
        {
            // Walks children in transform order and stops at the first child without a
            // tk2dUILayout, leaving later children where they are.
            for (int i = 0; i < transform.childCount; i++)
            {
                Transform child = transform.GetChild(i);
                tk2dUILayout layout = child.GetComponent<tk2dUILayout>();
                if (layout == null)
                {
                    Debug.LogError(child.name + " doesn't have tk2dUILayout component!");
                    return;
                }
                SetItemPosition(layout.gameObject, i);
            }
        }

        [ContextMenu("Add 1")]
        public void AddOne()
        {
            InsertItem(ItemBindings.Count, new object(), null);
        }

        private void SetItemPosition(GameObject layout, int i, Action<GameObject, Vector3> setPositionAction)
        {
            setPositionAction(layout, GetItemPosition(i));
        }

        private void SetItemPosition(GameObject layout, int i)
        {
            SetItemPosition(layout, i, SetStaticItemPosition);
        }

        private void SetStaticItemPosition(GameObject layout, Vector3 position)
        {
            layout.transform.localPosition = position;
        }

        private Vector3 GetItemPosition(int i)
        {
            return GetItemPosition(i, Side);
        }

        private Vector3 GetItemPosition(int i, float side)
        {
            // When the step can shrink, items may overlap, so each later item gets a z that is 2
            // lower to keep a stable draw order.
            float z = -1f;
            if (IsSideCanChange)
            {
                z = -2f * i;
            }
            if (MaxColumns == 0)
            {
                float offset = side * i;
                return IsHorizontal ? new Vector3(offset, 0f, z) : new Vector3(0f, -offset, z);
            }
            // For example, i = 4 with MaxColumns 3 gives column 1 and row 1, so a horizontal
            // layout places it at (side, -Side2).
            int column = i % MaxColumns;
            int row = i / MaxColumns;
            float columnOffset = side * column;
            float rowOffset = Side2 * row;
            return IsHorizontal ? new Vector3(columnOffset, -rowOffset, z) : new Vector3(rowOffset, -columnOffset, z);
        }

        public override void Set(object value)
        {
            RemoveAll();
            // Replaces the whole list; the items are added in enumeration order.
            IEnumerable items = (IEnumerable)value;
            foreach (object item in items)
            {
                InsertItem(ItemBindings.Count, item, null);
            }
        }

        public void UpdateAlignment(Action<Transform, Vector3> setPositionAction, int total)
        {
            // Count is the number of gaps between items; passing total lets a caller center for a
            // final count that has not been reached yet.
            int count = (total == 0 ? ItemBindings.Count : total) - 1;
            if (NeedsAlignment)
            {
                Vector3 initPos = InitialPosition;
                Vector3 position = PositionAlignment(initPos, count, Side);
                setPositionAction(transform, position);
            }
        }

        public void UpdateAlignment(int total = 0)
        {
            UpdateAlignment(SetStaticTransformPosition, total);
        }

        private void SetStaticTransformPosition(Transform tr, Vector3 position)
        {
            tr.position = position;
        }

        private bool NeedsAlignment
        {
            get { return IsCentered && IsHorizontal; }
        }

        public void RemoveItemBindingByItem(object item)
        {
            int index = IndexOfItem(item);
            // Runs before the removal so that Side is still computed from the old item count.
            DecScrollableAreaLength();
            itemBindings.RemoveAt(index);
            RemoveAt(index);
            UpdateItemsPositions();
        }

        public void RestoreItemPosition(object item)
        {
            int index = IndexOfItem(item);
            SetItemPosition(transform.FindChild(index.ToString()).gameObject, index);
        }

        public Vector3 GetItemLocalPosition(object item)
        {
            int index = IndexOfItem(item);
            return GetItemPosition(index);
        }

        /// <summary>
        /// Gives the world position the item would have if the list held numberOfItems items,
        /// without spawning anything.
        /// </summary>
        public Vector3 GetVirtualItemGlobalPosition(int index, int numberOfItems)
        {
            int count = numberOfItems - 1;
            return PositionAlignment(InitialPosition, count, CalcSide(numberOfItems)) + GetItemPosition(index, CalcSide(numberOfItems));
        }

        public Vector3 GetItemGlobalPosition(object item)
        {
            return transform.position + GetItemLocalPosition(item);
        }

        public GameObject GetItemObject(object item)
        {
            int index = IndexOfItem(item);
            if (index < 0)
            {
                return null;
            }
            return itemBindings[index].GameObject;
        }

        public int IndexOfItem(object item)
        {
            // Matches by Equals and takes the first hit, so duplicate items always resolve to the
            // earliest binding.
            return itemBindings.IndexOf(itemBindings.Find(binding => binding.Item.Equals(item)));
        }

        public object FindItem(Func<object, bool> func)
        {
            tk2dItemBinding found = itemBindings.Find(binding => func(binding.Item));
            return found.Item;
        }

        public void InsertItem(int index, object item, Action<AllBindings> handler, int total = 0)
        {
            Transform parent = transform;
            FieldInfo[] fields = item.GetType().GetFields();
            // A Spawner, such as a pool, replaces Instantiate, and a Despawner should undo
            // whatever it does.
            GameObject itemObject = Spawner != null ? Spawner() : Instantiate(Prefab);
            AllBindings bindings = new AllBindings();
            bindings.SetUp(itemObject.gameObject);
            if (handler != null)
            {
                // Runs before the field values are pushed, so the handler can adjust bindings that
                // then receive those values.
                handler(bindings);
            }
            // Every public field of the item is pushed by name; a plain object, as AddOne uses,
            // has none.
            fields.ToList().ForEach(info => bindings.SetAll(info.Name, info.GetValue(item)));
            itemObject.transform.SetParent(parent);
            itemObject.transform.localScale = Vector3.one;
            tk2dItemBinding itemBinding = new tk2dItemBinding
            {
                Bindings = bindings,
                Item = item,
                GameObject = itemObject.gameObject
            };
            ItemBindings.Insert(index, itemBinding);
            SetItemPosition(itemObject.gameObject, index);
            IncScrollableAreaLength();
            int count = ItemBindings.Count;
            // Renames children from the end downward, so name i+1 is already free when child i
            // takes it and FindChild never meets two children with the same name.
            for (int i = count - 2; i >= index; i--)
            {
                Transform child = transform.FindChild(i.ToString());
                int newIndex = i + 1;
                SetItemPosition(child.gameObject, newIndex);
                child.name = newIndex.ToString();
            }
            itemObject.name = index.ToString();
            // Needed because inserting can shrink Side, which moves every earlier item too.
            UpdateItemsPositions();
            UpdateAlignment(total);
        }

        public void Clear()
        {
            ResetScrollableArea();
            for (int i = 0; i < ItemBindings.Count; i++)
            {
                DestroyTransform(transform.FindChild(i.ToString()));
            }
            ItemBindings.Clear();
        }

        public void UpdateItemsPositions(Action<GameObject, Vector3> setPositionAction, int endIndex)
        {
            if (!IsSideCanChange)
            {
                return;
            }
            // An endIndex of -1 means all items; a custom setPositionAction lets a caller move
            // items some other way.
            int end = endIndex == -1 ? itemBindings.Count : endIndex;
            SetItemsPositions(0, end, setPositionAction);
        }

        private void RemoveAll()
        {
            // Copied first because each removal changes itemBindings while the loop runs.
            List<object> items = ItemBindings.Select(binding => binding.Item).ToList();
            items.ForEach(RemoveItemBindingByItem);
        }

        private Vector3 PositionAlignment(Vector3 initPos, int count, float side)
        {
            if (!NeedsAlignment)
            {
                return initPos;
            }
            // For example, 3 items with a side of 400 give a count of 2, so the root moves 400
            // left and the items sit at -400, 0 and 400 around the initial point.
            return new Vector3(initPos.x - side * count / 2f, initPos.y, initPos.z);
        }

        private void UpdateItemsPositions()
        {
            UpdateItemsPositions(SetStaticItemPosition, -1);
        }

        private void SetItemsPositions(int startIndex, int endIndex, Action<GameObject, Vector3> setPositionAction)
        {
            for (int i = startIndex; i < endIndex; i++)
            {
                Transform child = transform.FindChild(i.ToString());
                child.name = i.ToString();
                SetItemPosition(child.gameObject, i, setPositionAction);
            }
        }

        private void RemoveAt(int number)
        {
            // Read before destroying, because a detached child no longer counts among the
            // children.
            int childCount = transform.childCount;
            DestroyTransform(transform.FindChild(number.ToString()));
            for (int i = number; i < childCount - 1; i++)
            {
                Transform child = transform.FindChild((i + 1).ToString());
                SetItemPosition(child.gameObject, i);
                child.name = i.ToString();
            }
        }

        private void DestroyTransform(Transform t)
        {
            // With a Despawner, detaching the transform is left to it; the renaming after it still
            // expects the object to no longer be found under its old name.
            if (Despawner != null)
            {
                Despawner(t);
            }
            else
            {
                // A destroyed child keeps its place and name until the frame ends.
                t.parent = null;
                Destroy(t.gameObject);
            }
        }
    }
}
