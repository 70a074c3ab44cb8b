/*
 * Sets the abstract list layout to a fixed 600 by 200 item size, and grows or shrinks the height
 * of an optional RectTransform by one step per added or removed item, setting it to zero when the
 * list is cleared.
 */
using UnityEngine;

namespace Assets.TK2DEasyBinding.Bindings
{
    public class UnityUIItemsBinding : AbstractItemsBinding
    {
        public GameObject PrefabItem;
        public RectTransform ScrollableArea;

        protected override float ItemWidth
        {
            get { return 600f; }
        }

        protected override float ItemHeight
        {
            get { return 200f; }
        }

        public override GameObject Prefab
        {
            get { return PrefabItem; }
        }

        protected override void IncScrollableAreaLength()
        {
            // With no ScrollableArea assigned, none of the three resize methods does anything.
            if (ScrollableArea != null)
            {
                var size = ScrollableArea.sizeDelta;
                size.y += Side;
                ScrollableArea.sizeDelta = size;
            }
        }

        protected override void DecScrollableAreaLength()
        {
            if (ScrollableArea != null)
            {
                var size = ScrollableArea.sizeDelta;
                size.y -= Side;
                ScrollableArea.sizeDelta = size;
            }
        }

        protected override void ResetScrollableArea()
        {
            if (ScrollableArea != null)
            {
                var size = ScrollableArea.sizeDelta;
                size.y = 0;
                ScrollableArea.sizeDelta = size;
            }
        }
    }
}
