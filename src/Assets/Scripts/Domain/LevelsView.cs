/*
 * Static ViewItem handles for the levels screen, covering visibility, back, paging, shop access
 * and the level list; none has an initializer here.
 */
using Assets.MeldeFen.Common.Utils;

namespace Assets.Scripts.Domain
{
    public partial class LevelsView
    {
        public static ViewItem IsVisible;
        public static ViewItem Back;
        public static ViewItem PageText;
        public static ViewItem NextPage;
        public static ViewItem PrevPage;
        public static ViewItem OpenShopView;
        public static ViewItem Levels;
    }
}
