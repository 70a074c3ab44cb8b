/*
 * Static ViewItem handles for the win screen, covering visibility, next, the level list, text and
 * a flag for hiding the stars.
 */
using Assets.MeldeFen.Common.Utils;

namespace Assets.Scripts.Domain
{
    public class WinView
    {
        public static ViewItem IsVisible;
        public static ViewItem Next;
        public static ViewItem OpenLevelsView;
        public static ViewItem Text;
        public static ViewItem IsStarsHidden;
    }
}
