/*
 * Static ViewItem handles for the rate prompt and its rate and cancel actions.
 */
using Assets.MeldeFen.Common.Utils;

namespace Assets.Scripts.Domain
{
    public class RateUsView
    {
        public static ViewItem IsVisible;
        public static ViewItem Rate;
        public static ViewItem Cancel;
    }
}
