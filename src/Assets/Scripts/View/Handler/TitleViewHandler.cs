/*
 * Runs the title screen. Opening it wires the buttons and shows Continue and its marker only when
 * a last level is saved. It also prints the completed percentage and draws the music and sound
 * marks. Play leaves for the level list, and Rate opens the rate dialog while the title stays open
 * beneath it. Continue copies the saved pack and level into Main before opening the board.
 */
using System;
using System.Linq.Expressions;
using Assets.Scripts.Domain;

namespace Assets.Scripts.View.Handler
{
    public class TitleViewHandler : MyViewHandler
    {
        protected override Expression<Func<object>> propertyExpression
        {
            get
            {
                return () => TitleView.IsVisible;
            }
        }

        public override bool OnBackButton()
        {
            // Not handled here, so Views.OnBackButton quits from the title.
            return false;
        }

        public void Open()
        {
            OpenSelf();
            binding.SetOnClick(() => TitleView.Play, Play);
            binding.SetOnClick(() => TitleView.Continue, Continue);
            binding.SetOnClick(() => TitleView.Rate, Rate);
            binding.SetOnClick(() => TitleView.ToggleMusic, ToggleMusic);
            binding.SetOnClick(() => TitleView.ToggleSound, ToggleSound);
            // Continue is a click binding, so its object is switched directly.
            binding.GameObject(() => TitleView.Continue).SetActive(save.HasLastLevel);
            binding.SetVisible(() => TitleView.HasLastLevel, save.HasLastLevel);
            binding.SetText(() => TitleView.CompleteText, save.CompletedPercent + "%");
            UpdateToggles();
        }

        private void Play()
        {
            Close();
            Views.levelsViewHandler.Open();
        }

        /// <summary>
        /// lastLevelPlayed is a "pack-level" name, such as "1-5".
        /// </summary>
        private void Continue()
        {
            // This guards a click arriving when no last level is saved, since the button is
            // normally hidden then.
            if (!save.HasLastLevel) return;
            // For "1-5" the parts are "1" and "5", so loadPack becomes 1 and loadLevel 5; both are
            // set before the board opens so it gets that level.
            string[] parts = save.lastLevelPlayed.Split('-');
            Main.Instance.loadPack = int.Parse(parts[0]);
            Main.Instance.loadLevel = int.Parse(parts[1]);
            Close();
            Views.boardViewHandler.Open();
        }

        private void Rate()
        {
            // The title is not closed here, so cancelling the dialog returns straight to it.
            Views.rateUsViewHandler.Open();
        }

        private void ToggleMusic()
        {
            save.ToggleMusic();
            UpdateToggles();
        }

        private void ToggleSound()
        {
            save.ToggleSound();
            UpdateToggles();
        }

        private void UpdateToggles()
        {
            binding.SetVisible(() => TitleView.IsMusicOff, save.isMusicOff);
            binding.SetVisible(() => TitleView.IsSoundOff, save.isSoundOff);
        }
    }
}
