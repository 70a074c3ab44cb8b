using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Assets.Scripts.Ads;
using Assets.Scripts.Controllers.Platform;
using Assets.Scripts.Domain;
using Prime31;

namespace Assets.Scripts.View.Handler
{
    /// <summary>
    /// Opens over the board or the level list, which stay open beneath it.
    /// </summary>
    public class ShopViewHandler : MyViewHandler
    {
        protected override Expression<Func<object>> propertyExpression
        {
            get
            {
                return () => ShopView.IsVisible;
            }
        }

        public override bool OnBackButton()
        {
            Close();
            return true;
        }

        public void Open()
        {
            OpenSelf();
            binding.SetOnClick(() => ShopView.Resume, Close);
            binding.SetOnClick(() => ShopView.Back, Close);
            UpdateHints();
            S.lots.ForEach(ShowLot);
        }

        public void UpdateHints()
        {
            binding.SetText(() => ShopView.HintsNumber, save.hints.ToString());
        }

        private void ShowLot(ShopLot lot)
        {
            binding.SetText(lot.textExpression, lot.hints.ToString());
            binding.SetText(lot.priceExpression, GetPrice(lot));
            binding.SetOnClick(lot.buyExpression, () => Buy(lot));
        }

        /// <summary>
        /// A paid lot shows the store's price, or its own priceText where the store gives none.
        /// </summary>
        private static string GetPrice(ShopLot lot)
        {
            if (lot.isFree) return save.HasFree ? "FREE" : "LATER";
            if (lot.isRequiresVideo) return "VIDEO";
            string price = Platf.Inst.GetPriceByProductId(lot.sku);
            return string.IsNullOrEmpty(price) ? lot.priceText : price;
        }

        /// <summary>
        /// A paid lot goes to the store, which grants it on success; the free and video lots are
        /// granted here through the same AndroidPlatform.OnPurchaseComplete.
        /// </summary>
        private void Buy(ShopLot lot)
        {
            if (lot.isFree)
            {
                // Once per 24 hours; the date is set before the grant commits the save.
                if (!save.HasFree) return;
                save.lastTimeGotFreeDate = DateTime.UtcNow;
                Grant(lot);
                ShowLot(lot);
            }
            else if (lot.isRequiresVideo)
            {
                AdMob.ShowInterstitial();
                Grant(lot);
            }
            else
            {
                Platf.Inst.purchaseProduct(lot.sku);
            }
        }

        private static void Grant(ShopLot lot)
        {
            AndroidPlatform.OnPurchaseComplete(new GooglePurchase(new Dictionary<string, object> {{"productId", lot.sku}}));
        }
    }
}
