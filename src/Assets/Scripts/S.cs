/*
 * Static game settings: grid size labels, the palette for cell colors, store and ad settings, and
 * the shop catalogue. The catalogue is a list of ShopLot entries.
 * AndroidPlatform.OnPurchaseComplete finds a lot by comparing its sku with a purchase's productId
 * and grants its hints and ad removal. ShopLot only holds data, in public fields, and has no
 * behavior.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using Assets.Scripts.Domain;
using Gamelogic.Grids.Examples;
using UnityEngine;

namespace Assets.Scripts
{
    public class S
    {
        public const string BannerUnitId = "YOUR_BANNER_AD_UNIT_ID";
        public const string InterstitialUnitId = "YOUR_INTERSTITIAL_AD_UNIT_ID";

        /// <summary>
        /// Each entry is two numbers joined by x, kept in the listed order, in which 5x2 follows
        /// 5x7.
        /// </summary>
        public static readonly string[] GridSizes =
        {
            "2x1",
            "3x1",
            "4x1",
            "2x2",
            "3x2",
            "4x2",
            "3x3",
            "3x4",
            "4x4",
            "4x5",
            "5x5",
            "5x6",
            "5x7",
            "5x2",
            "6x8",
            "7x9",
            "8x10",
        };

        /// <summary>
        /// Colors come from ExampleUtils.Colors from index 1 to 15, one per colored value; White
        /// maps to Unity's white instead of a palette entry.
        /// </summary>
        public static readonly Dictionary<PuzzleCellColor, Color> ColorMap = new Dictionary<PuzzleCellColor, Color>
        {
            {PuzzleCellColor.Red, ExampleUtils.Colors[1]},
            {PuzzleCellColor.Green, ExampleUtils.Colors[2]},
            {PuzzleCellColor.Gray, ExampleUtils.Colors[3]},
            {PuzzleCellColor.Yellow, ExampleUtils.Colors[4]},
            {PuzzleCellColor.Blue, ExampleUtils.Colors[5]},
            {PuzzleCellColor.Gray1, ExampleUtils.Colors[6]},
            {PuzzleCellColor.Gray2, ExampleUtils.Colors[7]},
            {PuzzleCellColor.Gray3, ExampleUtils.Colors[8]},
            {PuzzleCellColor.Gray4, ExampleUtils.Colors[9]},
            {PuzzleCellColor.Gray5, ExampleUtils.Colors[10]},
            {PuzzleCellColor.Color11, ExampleUtils.Colors[11]},
            {PuzzleCellColor.Color12, ExampleUtils.Colors[12]},
            {PuzzleCellColor.Color13, ExampleUtils.Colors[13]},
            {PuzzleCellColor.Color14, ExampleUtils.Colors[14]},
            {PuzzleCellColor.Color15, ExampleUtils.Colors[15]},
            {PuzzleCellColor.White, Color.white},
        };
        public static readonly string GoogleAppUrl = "https://play.google.com/store/apps/details?id=com.meldefen.shikaku";

        /// <summary>
        /// The price text that WinEditorPlatform returns for every product.
        /// </summary>
        public static string CoinsLotDummyPrice = "$1";

        /// <summary>
        /// Passed to GoogleIAB.init by AndroidPlatform.InitPaymentServices.
        /// </summary>
        public static string IABKey =
            "YOUR_GOOGLE_PLAY_LICENSE_KEY";

        public static readonly int SHOW_BIG_ADS_EVERY_PLAYS = 15;
        public static readonly int RATE_REQUEST_EVERY_PLAYS = 20;

        /// <summary>
        /// Store product ids; the first three lots take their sku from this array by index.
        /// </summary>
        public static readonly string[] SKUS =
        {
            "com.meldefen.shikaku.hints1",
            "com.meldefen.shikaku.hints2",
            "com.meldefen.shikaku.hints3"
        };

        /// <summary>
        /// Purchase lookup takes the first lot whose sku matches, so if two lots shared an sku, the
        /// earlier one would always be chosen.
        /// </summary>
        public static List<ShopLot> lots = new List<ShopLot>
        {
            new ShopLot()
            {
                // The video and free lots use sku strings outside SKUS, have no priceText and keep
                // removesAds false, so OnPurchaseComplete would grant them hints only.
                sku = SKUS[0],
                priceExpression = () => ShopView.Lot1Price,
                textExpression = () => ShopView.Lot1Text,
                buyExpression = () => ShopView.BuyLot1,
                priceText = "$1.99",
                hints = 10,
                removesAds = true
            },
            new ShopLot()
            {
                sku = SKUS[1],
                priceExpression = () => ShopView.Lot2Price,
                textExpression = () => ShopView.Lot2Text,
                buyExpression = () => ShopView.BuyLot2,
                priceText = "$4.99",
                hints = 35,
                removesAds = true
            },
            new ShopLot()
            {
                sku = SKUS[2],
                priceExpression = () => ShopView.Lot3Price,
                textExpression = () => ShopView.Lot3Text,
                buyExpression = () => ShopView.BuyLot3,
                hints = 85,
                priceText = "$7.99",
                removesAds = true
            },
            new ShopLot()
            {
                sku = "video",
                priceExpression = () => ShopView.Lot4Price,
                textExpression =() => ShopView.Lot4Text,
                buyExpression = () => ShopView.BuyLot4,
                hints = 1,
                isRequiresVideo = true
            },
            new ShopLot()
            {
                sku = "free",
                priceExpression =() => ShopView.Lot5Price,
                textExpression = () => ShopView.Lot5Text,
                buyExpression = () => ShopView.BuyLot5,
                hints = 1,
                isFree = true
            }
        };
    }

    /// <summary>
    /// On purchase, hints is added to the saved hint count, and removesAds turns ads off and
    /// disables AdMob.
    /// </summary>
    public class ShopLot
    {
        public string sku;

        public int hints;
        public bool removesAds = false;
        public bool isFree = false;
        public bool isRequiresVideo = false;

        public string priceText;
        /// <summary>
        /// These are expression trees, not plain delegates, so code reading them can inspect which
        /// ShopView member each lot refers to, as well as compile and call it.
        /// </summary>
        public Expression<System.Func<object>> priceExpression;
        public Expression<System.Func<object>> textExpression;
        public Expression<System.Func<object>> buyExpression;
    }
}
