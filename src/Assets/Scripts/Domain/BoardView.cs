/*
 * Static ViewItem handles for the board screen, covering visibility, rotation, pause, hints,
 * message text and the shop link; none has an initializer here.
 */
using Assets.MeldeFen.Common.Utils;

namespace Assets.Scripts.Domain
{
    public class BoardView
    {
        public static ViewItem IsVisible;
        public static ViewItem CanRotate;
        public static ViewItem Pause;
        public static ViewItem UseHint;
        public static ViewItem Text;
        public static ViewItem HintsNumber;
        public static ViewItem IsMessageVisible;
        public static ViewItem HasEnoughHints;
        public static ViewItem OpenShopView;
        public static ViewItem Rotate30;
    }
}
