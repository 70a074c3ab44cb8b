/*
 * Static ViewItem handles for the title screen, covering visibility, play, continue and rate
 * actions, last-level and views-loaded flags, audio toggles with their off-state flags, and the
 * complete and continue texts; none has an initializer here.
 */
using Assets.MeldeFen.Common.Utils;

namespace Assets.Scripts.Domain
{
    public class TitleView
    {
        public static ViewItem IsVisible;
        public static ViewItem HasLastLevel;
        public static ViewItem Play;
        public static ViewItem Rate;
        public static ViewItem Continue;
        public static ViewItem IsViewsLoaded;
        public static ViewItem ToggleMusic;
        public static ViewItem ToggleSound;
        public static ViewItem IsSoundOff;
        public static ViewItem IsMusicOff;
        public static ViewItem CompleteText;
        public static ViewItem ContinueText;
    }
}
