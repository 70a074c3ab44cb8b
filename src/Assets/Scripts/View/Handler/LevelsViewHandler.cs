using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Assets.Scripts.Domain;
using Assets.TK2DEasyBinding.Core;
using UnityEngine;

namespace Assets.Scripts.View.Handler
{
    /// <summary>
    /// One entry of the LevelsView.Levels list; UnityUIItemsBinding copies each public field, by
    /// name, into the item's bindings.
    /// </summary>
    public class LevelItem
    {
        public string Number;
        public bool IsCompleted;
        public Action Select;
    }

    public class LevelsViewHandler : MyViewHandler
    {
        private const int levelsPerPage = 20;

        /// <summary>
        /// A horizontal drag longer than this, in screen pixels, turns the page.
        /// </summary>
        private const float dragToTurn = 200f;

        private int page;
        private float dragStartX;
        private bool isDragging;

        protected override Expression<Func<object>> propertyExpression
        {
            get
            {
                return () => LevelsView.IsVisible;
            }
        }

        public override bool OnBackButton()
        {
            Back();
            return true;
        }

        private static Main main
        {
            get { return Main.Instance; }
        }

        /// <summary>
        /// Rounds up, and an empty pack still has one page: 45 levels give 3 pages.
        /// </summary>
        private static int PagesCount
        {
            get { return Math.Max(1, (main.CurrentPackLevelsCount + levelsPerPage - 1) / levelsPerPage); }
        }

        public void Open()
        {
            OpenSelf();
            isDragging = false;
            // The stored page is 0-based; one past the end (the pack shrank) starts over.
            page = save.GetLastPage(main.loadPack);
            if (page < 0 || page >= PagesCount) page = 0;
            binding.SetOnClick(() => LevelsView.Back, Back);
            binding.SetOnClick(() => LevelsView.NextPage, NextPage);
            binding.SetOnClick(() => LevelsView.PrevPage, PrevPage);
            binding.SetOnClick(() => LevelsView.OpenShopView, OpenShopView);
            ShowPage();
        }

        /// <summary>
        /// Main.Update calls this every frame while the list is shown. A press and release more
        /// than dragToTurn apart turns the page: right to left is the next page, left to right the
        /// previous one. Dialogs over the list keep the drag to themselves.
        /// </summary>
        public void Update()
        {
            if (Views.shopViewHandler.IsVisible || Views.rateUsViewHandler.IsVisible)
            {
                isDragging = false;
                return;
            }
            if (Input.GetMouseButtonDown(0))
            {
                dragStartX = Input.mousePosition.x;
                isDragging = true;
            }
            if (Input.GetMouseButtonUp(0) && isDragging)
            {
                isDragging = false;
                float dx = Input.mousePosition.x - dragStartX;
                if (dx < -dragToTurn)
                {
                    NextPage();
                }
                else if (dx > dragToTurn)
                {
                    PrevPage();
                }
            }
        }

        /// <summary>
        /// Pages wrap around: after the last one comes the first.
        /// </summary>
        public void NextPage()
        {
            SetPage((page + 1) % PagesCount);
        }

        public void PrevPage()
        {
            SetPage((page - 1 + PagesCount) % PagesCount);
        }

        private void SetPage(int newPage)
        {
            page = newPage;
            save.SetLastPage(main.loadPack, page);
            save.Commit();
            ShowPage();
        }

        /// <summary>
        /// Levels are 1-based: page 0 holds levels 1 to 20, page 1 levels 21 to 40.
        /// </summary>
        private void ShowPage()
        {
            int count = main.CurrentPackLevelsCount;
            var items = new List<LevelItem>();
            for (int level = page * levelsPerPage + 1; level <= Math.Min(count, (page + 1) * levelsPerPage); level++)
            {
                int selected = level;
                items.Add(new LevelItem
                {
                    Number = level.ToString(),
                    IsCompleted = save.completed.ContainsKey(main.loadPack + "-" + level),
                    Select = () => SelectLevel(selected)
                });
            }
            // IBinding has no list setter, so the list goes through EasyBinding's own bindings.
            EasyBinding.Instance.bindings.SetAll(() => LevelsView.Levels, items);
            binding.SetText(() => LevelsView.PageText, (page + 1) + "/" + PagesCount);
        }

        private void SelectLevel(int level)
        {
            main.loadLevel = level;
            Close();
            Views.boardViewHandler.Open();
        }

        private void Back()
        {
            Close();
            Views.titleViewHandler.Open();
        }

        private void OpenShopView()
        {
            Views.shopViewHandler.Open();
        }
    }
}
