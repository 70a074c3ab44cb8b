/*
 * Static ViewItem handles for the editor panel's visibility and its load, save, colour, generate
 * and paint actions; none is initialized here.
 */
using Assets.MeldeFen.Common.Utils;

namespace Assets.Scripts.Domain
{
    public class EditorPanelView
    {
        public static ViewItem IsVisible;
        public static ViewItem Load;
        public static ViewItem SaveNew;
        public static ViewItem ApplyColor;
        public static ViewItem Generate;
        public static ViewItem Paint;
    }
}
