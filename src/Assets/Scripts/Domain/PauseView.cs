/*
 * Static ViewItem handles for the pause menu, covering navigation, the music and sound toggles,
 * and their off-state flags; none has an initializer here.
 */
using Assets.MeldeFen.Common.Utils;

namespace Assets.Scripts.Domain
{
    public class PauseView
    {
        public static ViewItem IsVisible;
        public static ViewItem Levels;
        public static ViewItem Resume;
        public static ViewItem Restart;
        public static ViewItem ToggleMusic;
        public static ViewItem ToggleSound;
        public static ViewItem IsSoundOff;
        public static ViewItem IsMusicOff;
    }
}
