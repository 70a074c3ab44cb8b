/*
 * Static ViewItem handles for the shop screen, covering visibility, resume, back, the hint count
 * and five purchasable lots; none has an initializer here.
 */
using Assets.MeldeFen.Common.Utils;

namespace Assets.Scripts.Domain
{
    public class ShopView
    {
        public static ViewItem IsVisible;
        public static ViewItem Resume;
        public static ViewItem Back;
        public static ViewItem HintsNumber;
        /// <summary>
        /// Each of the five lots has three handles in the same order: a buy action, a price and a
        /// text.
        /// </summary>
        public static ViewItem BuyLot1;
        public static ViewItem Lot1Price;
        public static ViewItem Lot1Text;
        public static ViewItem BuyLot2;
        public static ViewItem Lot2Price;
        public static ViewItem Lot2Text;
        public static ViewItem BuyLot3;
        public static ViewItem Lot3Price;
        public static ViewItem Lot3Text;
        public static ViewItem BuyLot4;
        public static ViewItem Lot4Price;
        public static ViewItem Lot4Text;
        public static ViewItem BuyLot5;
        public static ViewItem Lot5Price;
        public static ViewItem Lot5Text;
    }
}
