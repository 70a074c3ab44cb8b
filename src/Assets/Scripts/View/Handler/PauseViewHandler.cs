/*
 * Runs the pause screen, which opens over the board. Opening it wires each button to a handler.
 * Resume closes only the pause view. Restart closes it and opens the board again. Levels closes
 * both views before showing the level list. The two toggles flip a saved setting and redraw their
 * marks. The back button acts as Resume.
 */
using System;
using System.Linq.Expressions;
using Assets.Scripts.Domain;

namespace Assets.Scripts.View.Handler
{
    /// <summary>
    /// Opens over the board, which stays open beneath it.
    /// </summary>
    public class PauseViewHandler : MyViewHandler
    {
        protected override Expression<Func<object>> propertyExpression
        {
            get
            {
                return () => PauseView.IsVisible;
            }
        }

        public override bool OnBackButton()
        {
            Resume();
            return true;
        }

        public void Open()
        {
            OpenSelf();
            binding.SetOnClick(() => PauseView.Resume, Resume);
            binding.SetOnClick(() => PauseView.Restart, Restart);
            binding.SetOnClick(() => PauseView.Levels, Levels);
            binding.SetOnClick(() => PauseView.ToggleMusic, ToggleMusic);
            binding.SetOnClick(() => PauseView.ToggleSound, ToggleSound);
            // The marks are drawn once on opening, since the toggles redraw them only after a
            // click.
            UpdateToggles();
        }

        private void Resume()
        {
            Close();
        }

        /// <summary>
        /// Opening the board again rebuilds the same level through Main.Load.
        /// </summary>
        private void Restart()
        {
            Close();
            Views.boardViewHandler.Open();
        }

        private void Levels()
        {
            Close();
            // The board stays open beneath this view, so leaving for the level list must close it
            // as well.
            Views.boardViewHandler.Close();
            Views.levelsViewHandler.Open();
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
            // Each mark is shown while its saved flag says the sound is off, so it follows every
            // toggle.
            binding.SetVisible(() => PauseView.IsMusicOff, save.isMusicOff);
            binding.SetVisible(() => PauseView.IsSoundOff, save.isSoundOff);
        }
    }
}
