using System;
using System.Linq.Expressions;
using Assets.Scripts.Domain;

namespace Assets.Scripts.View.Handler
{
    public class BoardViewHandler : MyViewHandler
    {
        /// <summary>
        /// While true, InGameMouseHandler turns the next tap on a plain cell into
        /// Main.OnHintSelected instead of painting.
        /// </summary>
        public bool IsUsingHint;

        protected override Expression<Func<object>> propertyExpression
        {
            get
            {
                return () => BoardView.IsVisible;
            }
        }

        public override bool OnBackButton()
        {
            Pause();
            return true;
        }

        /// <summary>
        /// Builds level Main.loadLevel of Main.loadPack and records it as the last level played.
        /// </summary>
        public void Open()
        {
            OpenSelf();
            IsUsingHint = false;
            Main.Instance.Load();
            save.SetLastLevel(Main.Instance.LevelName);
            save.Commit();
            binding.SetOnClick(() => BoardView.Pause, Pause);
            binding.SetOnClick(() => BoardView.UseHint, UseHint);
            binding.SetOnClick(() => BoardView.OpenShopView, OpenShopView);
            UpdateHints();
        }

        /// <summary>
        /// Also despawns the board's cells; with no level loaded the root has none, so this is
        /// safe at start.
        /// </summary>
        public override void Close()
        {
            base.Close();
            IsUsingHint = false;
            GridBuilder.DespawnPuzzleCells(Main.Instance.root.transform);
        }

        /// <summary>
        /// Main.OnWin calls this: the view closes but the cells stay for the win view, which moves
        /// them apart and back.
        /// </summary>
        public void Hide()
        {
            base.Close();
            IsUsingHint = false;
            Views.winViewHandler.PlayAnimation();
        }

        /// <summary>
        /// Main.OnHintSelected calls this once the hinted cell is filled.
        /// </summary>
        public void OnHintUsed()
        {
            IsUsingHint = false;
            save.hints--;
            save.Commit();
            UpdateHints();
        }

        public void UpdateHints()
        {
            binding.SetText(() => BoardView.HintsNumber, save.hints.ToString());
        }

        private void Pause()
        {
            Views.pauseViewHandler.Open();
        }

        /// <summary>
        /// With no hints left, the shop opens instead.
        /// </summary>
        private void UseHint()
        {
            if (save.hints > 0)
            {
                IsUsingHint = true;
            }
            else
            {
                OpenShopView();
            }
        }

        private void OpenShopView()
        {
            Views.shopViewHandler.Open();
        }
    }
}
