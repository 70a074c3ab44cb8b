/*
 * Handles the store side of the game: prices come from skuInfos, purchases go through GoogleIAB,
 * and OnPurchaseComplete turns a finished purchase into rewards. That handler finds the product in
 * S.lots, adds the lot's hints to the save, turns ads off when the lot says so, commits the save
 * and refreshes both hint displays.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.MeldeFen.Common.Platform;
using Assets.MeldeFen.Common.Utils;
using Assets.Scripts.Ads;
using Assets.Scripts.View;
using Gamelogic;
using Prime31;

namespace Assets.Scripts.Controllers.Platform
{
    public class AndroidPlatform : AbstractPlatform
    {
        public List<GoogleSkuInfo> skuInfos;

        public override string AppUrl
        {
            get { return S.GoogleAppUrl; }
        }

        public static void OnPurchaseComplete(GooglePurchase purchase)
        {
            // Matching is by exact sku; a productId with no lot changes nothing.
            var lot = S.lots.FirstOrDefault(shopLot => shopLot.sku.Equals(purchase.productId));
            if (lot == null) return;
            var save = Main.Instance.save;
            save.hints += lot.hints;
            if (lot.removesAds)
            {
                save.isAdsOff = true;
                AdMob.DisableAds();
            }
            // The save is committed after all changes and before the views redraw their hint
            // counts.
            save.Commit();
            Views.shopViewHandler.UpdateHints();
            Views.boardViewHandler.UpdateHints();
        }

        public override void purchaseProduct(string productId)
        {
            GoogleIAB.purchaseProduct(productId);
        }

        public override string GetPriceByProductId(string productId)
        {
            if (skuInfos == null) return "$100";
            // First throws when skuInfos has no entry for productId.
            return skuInfos.First(info => info.productId.Equals(productId)).price;
        }

        public override void InitGameServices()
        {
        }

        public override void InitPaymentServices()
        {
            GoogleIAB.enableLogging(false);
            // The listener object is created before init, so it already exists when initialization
            // runs.
            UnityUtils.createObject<MyGoogleIABEventListener>();
            GoogleIAB.init(S.IABKey);
        }

        public override bool NotOnline()
        {
            return false;
        }
    }
}
