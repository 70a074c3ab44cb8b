using Assets.MeldeFen.Common.Utils;
using Assets.Scripts.Controllers;
using Gamelogic;
using Assets.Scripts;

namespace Assets.Scripts.Domain
{
    public class TitleView
    {
        /// <summary>
        /// The title screen's entry and exit sounds play through this view, and it is marked as the
        /// splash screen.
        /// </summary>
        public static ViewItem IsVisible = new ViewItem()
        {
            view =
                new ByNameView("TitleView")
                {
                    SoundOnShow = SoundMap.TitleScreenEnter,
                    SoundOnHide = SoundMap.TitleScreenLeave,
                    ViewType = ViewType.SplashScreen
                }
        };

        /// <summary>
        /// Reads the saved-game flag. If the key is missing, it defaults to false, so a first
        /// launch takes the level-select path.
        /// </summary>
        public static ViewItem HasLastLevel = new ViewItem()
        {
            boolFunc = () => SD.Get<bool>(SD.KEY_ISGAMESAVED, false)
        };

        public static ViewItem Play = new ViewItem()
        {
            action = () =>
                    {
                        // A saved game resumes straight away. Otherwise the title fades out, and
                        // the tween's oncomplete callback opens level select.
                        if(HasLastLevel.Bool)
                        {
                            Singleton<Main>.Instance.LoadGameInProgress();
                        }
                        else
                        {
                            // Fades alpha to 0 over 0.67 s. The tween has to be assigned before
                            // Hide() so that Hide can use it.
                            IsVisible.View.iTweenOnHide = TweenUtil.Fade("alpha", 0, "time", 0.67f, "easetype", iTween.EaseType.easeOutQuad, "oncomplete", "LevelsViewStart");
                            IsVisible.View.Hide();
                        }
                    }
        };

        public static ViewItem Rate = new ViewItem()
        {
            action = () =>
            {
                // Flips this item's output to the opposite of the rate dialog's current state.
                Rate.Output = !RateUsView.Rate.Output;
            }
        };

        public static ViewItem Continue = new ViewItem()
        {
            action =
                () =>
                {
                    IsVisible.View.Hide();
                    Singleton<Main>.Instance.LoadGameInProgress();
                }
        };

        /// <summary>
        /// True only when all seven screen views report Enabled.
        /// </summary>
        public static ViewItem IsViewsLoaded = new ViewItem()
        {
            boolFunc = () => IsVisible.View.Enabled && LevelsView.IsVisible.View.Enabled && BoardView.IsVisible.View.Enabled && PauseView.IsVisible.View.Enabled && RateUsView.IsVisible.View.Enabled && ShopView.IsVisible.View.Enabled && WinView.IsVisible.View.Enabled
        };

        public static ViewItem ToggleMusic = new ViewItem()
        {
            action = () => SoundController.SetMusic(IsMusicOff.Output)
        };

        public static ViewItem ToggleSound = new ViewItem()
        {
            action = () => SD.Save(SD.KEY_SOUND_DISABLED, IsSoundOff.Output)
        };

        /// <summary>
        /// The sound-off state is read from storage each time, and it is re-evaluated whenever
        /// ToggleSound outputs.
        /// </summary>
        public static ViewItem IsSoundOff = new ViewItem()
        {
            boolFunc = () => SD.Get<bool>(SD.KEY_SOUND_DISABLED),
            triggers = () => new[] {ToggleSound.Output}
        };

        /// <summary>
        /// Switching music also drives the sound flag to the opposite of the music-off value.
        /// </summary>
        public static ViewItem IsMusicOff = new ViewItem()
        {
            action = () => IsSoundOff.Output = !IsMusicOff.Output,
            triggers = () => new[] { ToggleMusic.Output }
        };

        /// <summary>
        /// The stored completed count is kept as a string. It is parsed here, with "0" used when
        /// the key is missing, and compared against the total level count.
        /// </summary>
        public static ViewItem CompleteText = new ViewItem
        {
            boolFunc = () => int.Parse(SD.Get<string>(SD.KEY_LEVELS_COUNT, "0")) >= Singleton<Main>.Instance.LevelsCount,
            triggers = () => new[] {Main.LevelComplete0}
        };

        public static ViewItem ContinueText = new ViewItem
        {
            triggers = () => new[] {HasLastLevel.Bool, LevelsView.LastLevelInDatabase.ReadyToOutput}
        };
    }
}
