/*
 * Lays out one spawned tk2dUILayout per item of a bound collection, in a line or a grid, and
 * pushes each item's field values into that item's own bindings. itemBindings and the child
 * transforms stay in step: the child named "i" belongs to itemBindings[i], and inserts and
 * removals rename and move children to keep that true. Spacing comes from the prefab's bounds plus
 * Interval and may shrink to fit MaxTotalWidth. A centered horizontal row stays centered on the
 * position recorded by Init.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Reflection;
using Assets.TK2DEasyBinding.Core;

namespace Assets.TK2DEasyBinding.Bindings
{
    public class tk2dItemsBinding : tk2dBinding
    {
        public tk2dUILayout PrefabItem;
        public tk2dUIScrollableArea ScrollableArea;
        public float Interval;
        public bool IsHorizontal;
        public bool IsCentered;
        /// <summary>
        /// 0 lays items out in a single line; otherwise items wrap into rows of this many.
        /// </summary>
        public int MaxColumns;
        /// <summary>
        /// 0 turns off shrinking; when set on a horizontal list, the step between items shrinks so
        /// the row fits this width.
        /// </summary>
        public int MaxTotalWidth;

        readonly List<tk2dItemBinding> itemBindings = new List<tk2dItemBinding>();

        public Func<tk2dUILayout> Spawner { get; set; }
        public Action<Transform> Despawner { get; set; }
        public List<tk2dItemBinding> ItemBindings { get { return itemBindings; } }

        Vector3 initialPosition;
        public Vector3 InitialPosition { get { return initialPosition; } }

        public float Side { get { return CalcSide(ItemBindings.Count); } }

        /// <summary>
        /// Step between neighbouring items along the main axis. Example: prefab width 100 and
        /// Interval 10 give a step of 110. With MaxTotalWidth 500 and 5 items, the total of 550
        /// exceeds 500, so the step becomes 500 / 5 = 100. With zero items the total is 0, so the
        /// full step is returned.
        /// </summary>
        float CalcSide(int itemsCount)
        {
            var size = PrefabItem.GetMaxBounds() - PrefabItem.GetMinBounds();
            float side = (IsHorizontal ? size.x : size.y) + Interval;
            if (IsSideCanChange)
            {
                float totalSize = itemsCount * side;
                if (totalSize > MaxTotalWidth)
                {
                    return MaxTotalWidth / (float)itemsCount;
                }
            }
            return side;
        }

        bool IsSideCanChange { get { return MaxTotalWidth != 0 && IsHorizontal; } }

        /// <summary>
        /// Step between rows in grid layout: the prefab size on the cross axis plus Interval. It
        /// never shrinks.
        /// </summary>
        public float Side2
        {
            get
            {
                var size = PrefabItem.GetMaxBounds() - PrefabItem.GetMinBounds();
                return (IsHorizontal ? size.y : size.x) + Interval;
            }
        }

        public override void Init()
        {
            // Must run before items are centered, since alignment is computed from this position.
            initialPosition = transform.position;
        }

        [ContextMenu("Execute")]
        public void Reposition()
        {
            // Walks children by sibling order, not by name, and stops at the first child without a
            // tk2dUILayout, leaving any later children where they are.
            var count = transform.childCount;
            for (int index = 0; index < count; index++)
            {
                var child = transform.GetChild(index);

                var layout = child.GetComponent<tk2dUILayout>();
                if (layout == null)
                {
                    Debug.LogError(child.name + " doesn't have tk2dUILayout component!");
                    return;
                }

                SetItemPosition(layout, index);
            }

        }

        [ContextMenu("Add 1")]
        public void AddOne()
        {
            // A plain object has no public fields, so the added item gets no values pushed into
            // its bindings.
            InsertItem(ItemBindings.Count, new object(), null);
        }

        private void SetItemPosition(tk2dUILayout layout, int i, Action<tk2dUILayout, Vector3> setPositionAction)
        {
            setPositionAction(layout, GetItemPosition(i));
        }

        private void SetItemPosition(tk2dUILayout layout, int i)
        {
            SetItemPosition(layout, i, SetStaticItemPosition);
        }

        void SetStaticItemPosition(tk2dUILayout layout, Vector3 position)
        {
            layout.transform.localPosition = position;
        }

        Vector3 GetItemPosition(int i)
        {
            return GetItemPosition(i, Side);
        }

        Vector3 GetItemPosition(int i, float side)
        {
            // When the step can shrink, items can overlap, so each later item gets a z 2 units
            // lower instead of a shared -1.
            float forwardOffset = -1;
            if (IsSideCanChange)
            {
                forwardOffset = -2 * i;
            }
            if (MaxColumns == 0)
            {
                var pos = side * i;
                return IsHorizontal
                    ? new Vector3(pos, 0, forwardOffset)
                    : new Vector3(0, -pos, forwardOffset);
            }
            // Example: MaxColumns 3 and i 4 give column 1 and row 1. Horizontally that is (side,
            // -Side2, z); vertically it is (Side2, -side, z).
            var column = i % MaxColumns;
            var row = i / MaxColumns;
            var pos1 = side * column;
            var pos2 = Side2 * row;
            return IsHorizontal
                ? new Vector3(pos1, -pos2, forwardOffset)
                : new Vector3(pos2, -pos1, forwardOffset);
        }

        public override void Set(object value)
        {
            // Removes the old items one by one, shrinking the scroll length each time, then
            // appends the new items in enumeration order.
            RemoveAll();
            var enumerable = (System.Collections.IEnumerable)value;
            foreach (var item in enumerable)
            {
                InsertItem(ItemBindings.Count, item, null);
            }
        }

        public void IncScrollableAreaLength()
        {
            if (ScrollableArea != null)
            {
                // Called after the insert, so Side is computed for the new count.
                ScrollableArea.ContentLength += Side;
            }
        }

        public void UpdateAlignment(Action<Transform, Vector3> setPositionAction, int total)
        {
            // total lets a caller center for a final count while items are still being added; 0
            // means the current count.
            var index = (total == 0 ? ItemBindings.Count : total) - 1;
            // update alignment
            if (NeedsAlignment)
            {
                var centralPosition = InitialPosition;
                // Example: three items with step 110 give index 2, so the list moves 110 left of
                // InitialPosition. Its items at local x 0, 110 and 220 then sit at -110, 0 and 110
                // around that position.
                var p = PositionAlignment(centralPosition, index, Side);
                setPositionAction(transform, p);
            }
        }

        public void UpdateAlignment(int total = 0)
        {
            UpdateAlignment(SetStaticTransformPosition, total);
        }

        void SetStaticTransformPosition(Transform tr, Vector3 position)
        {
            tr.position = position;
        }

        bool NeedsAlignment
        {
            get { return IsCentered && IsHorizontal; }
        }

        public void RemoveItemBindingByItem(object item)
        {
            var index = IndexOfItem(item);
            // Side is taken before the entry is removed, so it uses the same count the item was
            // added with.
            if (ScrollableArea != null) ScrollableArea.ContentLength -= Side;
            // The item must be present: IndexOfItem returns -1 otherwise, and RemoveAt(-1) on the
            // list throws.
            itemBindings.RemoveAt(index);
            RemoveAt(index);
            // Has an effect only when the step can shrink, since removing an item then widens the
            // step for all the others.
            UpdateItemsPositions();
        }

        public void RestoreItemPosition(object item)
        {
            var index = IndexOfItem(item);
            SetItemPosition(transform.FindChild(index.ToString()).GetComponent<tk2dUILayout>(),index);
        }

        public Vector3 GetItemLocalPosition(object item)
        {
            var index = IndexOfItem(item);
            return GetItemPosition(index);
        }

        /// <summary>
        /// Gives the world position item index would have if the list held numberOfItems items,
        /// using the step and centering offset for that count rather than the current one.
        /// </summary>
        public Vector3 GetVirtualItemGlobalPosition(int index, int numberOfItems)
        {
            var num = numberOfItems - 1;
            return PositionAlignment(InitialPosition, num, CalcSide(numberOfItems)) +
                GetItemPosition(index, CalcSide(numberOfItems));
        }

        public Vector3 GetItemGlobalPosition(object item)
        {
            return transform.position + GetItemLocalPosition(item);
        }

        public GameObject GetItemObject(object item)
        {
            var index = IndexOfItem(item);
            if (index < 0)
            {
                return null;
            }
            return itemBindings[index].GameObject;
        }

        public int IndexOfItem(object item)
        {
            // Matches with Equals, so with duplicate items the first one wins; when nothing
            // matches, Find gives null and IndexOf returns -1.
            return itemBindings.IndexOf(itemBindings.Find(binding => binding.Item.Equals(item)));
        }

        public object FindItem(Func<object, bool> func)
        {
            var item = itemBindings.Find(binding => func(binding.Item));
            return item != null ? item.Item : null;
        }

        public void InsertItem(int index, object item, Action<AllBindings> handler, int total = 0)
        {
            var tr = transform;
            // Only public fields of the item's runtime type are read; properties are not bound.
            var infos = item.GetType().GetFields();
            tk2dUILayout layout = Spawner != null ? Spawner() : Instantiate(PrefabItem);
            var bindings = new AllBindings();
            bindings.SetUp(layout.gameObject);
            if (handler != null)
            {
                // The handler sees the bindings before any field values are pushed.
                handler(bindings);
            }
            infos.ToList().ForEach(info => bindings.SetAll(info.Name, info.GetValue(item)) );

            layout.transform.parent = tr;
            var itemBinding = new tk2dItemBinding
            {
                Bindings = bindings,
                Item = item,
                GameObject = layout.gameObject
            };
            
            ItemBindings.Insert(index, itemBinding);
            SetItemPosition(layout, index);

            IncScrollableAreaLength();

            var prevCount = ItemBindings.Count;
            // Runs from the end downward, so a renamed child never shares a name with one still to
            // be found. The new layout gets its name only afterwards, so FindChild cannot pick it
            // up here. Example: with 3 items and index 1, "2" becomes "3", then "1" becomes "2",
            // then the new one is named "1".
            for (int i = prevCount - 2; i >= index; i--)
            {
                var trans = transform.FindChild(i.ToString());
                var ind = i + 1;
                SetItemPosition(trans.GetComponent<tk2dUILayout>(), ind);
                trans.name = ind.ToString();
            }

            layout.name = index.ToString();
            // Needed when the step can shrink, since one more item narrows the step for every
            // item.
            UpdateItemsPositions();

            UpdateAlignment(total);
        }

        /// <summary>
        /// Unlike the removal path, this destroys children by name without moving the others, and
        /// it resets the scroll length to 0.
        /// </summary>
        public void Clear()
        {
            if (ScrollableArea != null)
            {
                ScrollableArea.ContentLength = 0;
            }
            for (int i = 0; i < ItemBindings.Count; i++)
            {
                DestroyTransform(transform.FindChild(i.ToString()));
            }
            ItemBindings.Clear();
        }

        public void UpdateItemsPositions(Action<tk2dUILayout, Vector3> setPositionAction, int endIndex)
        {
            if (!IsSideCanChange)
            {
                return;
            }
            var len = endIndex == -1 ? itemBindings.Count : endIndex;
            SetItemsPositions(0, len, setPositionAction);
        }

        void RemoveAll()
        {
            // Copies the items first because each removal changes itemBindings while the list is
            // being walked.
            var list =
                ItemBindings.Select(binding => binding.Item)
                .ToList();
            list.ForEach(RemoveItemBindingByItem);
        }

        Vector3 PositionAlignment(Vector3 initPos, int count, float side)
        {
            if (!NeedsAlignment)
            {
                return initPos;
            }
            return new Vector3(initPos.x - side * count / 2, initPos.y, initPos.z);
        }

        private void UpdateItemsPositions()
        {
            UpdateItemsPositions(SetStaticItemPosition, -1);
        }

        void SetItemsPositions(int startIndex, int endIndex, Action<tk2dUILayout, Vector3> setPositionAction) 
        {
            for (int i = startIndex; i < endIndex; i++)
            {
                var trans = transform.FindChild(i.ToString());
                trans.name = i.ToString();
                SetItemPosition(trans.GetComponent<tk2dUILayout>(), i, setPositionAction);
            }
        }

        void RemoveAt(int number)
        {
            // Read before the destroy, because detaching the child below lowers childCount.
            var oldCount = transform.childCount;
            DestroyTransform(transform.FindChild(number.ToString()));
            // Moves each later child down one slot and renames it; for example, removing 1 of 4
            // turns "2" into "1" and "3" into "2".
            for (int i = number; i < oldCount - 1; i++)
            {
                var trans = transform.FindChild((i + 1).ToString());
                SetItemPosition(trans.GetComponent<tk2dUILayout>(), i);
                trans.name = i.ToString();
            }
        }

        private void DestroyTransform(Transform t)
        {
            // A caller-supplied Despawner takes over disposal of the child entirely.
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
