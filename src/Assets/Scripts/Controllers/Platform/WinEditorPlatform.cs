/*
 * A platform for the editor that needs no store: every product is priced with
 * S.CoinsLotDummyPrice. A purchase completes at once by passing AndroidPlatform.OnPurchaseComplete
 * a GooglePurchase that holds only productId, so the matching lot's rewards apply immediately.
 */
using System.Collections.Generic;
using Assets.MeldeFen.Common.Platform;
using Prime31;

namespace Assets.Scripts.Controllers.Platform
{
    public class WinEditorPlatform : AbstractPlatform
    {
        public override string MyName
        {
            get { return PlayerId; }
        }

        public override string GetPriceByProductId(string productId)
        {
            return S.CoinsLotDummyPrice;
        }

        public override void purchaseProduct(string productId)
        {
            AndroidPlatform.OnPurchaseComplete(
                new GooglePurchase(new Dictionary<string, object> {{"productId", productId}})
                );
        }

        public override void CheckPrerequisites()
        {
            ShowMissingPictures();
        }

        public static void ShowMissingPictures()
        {
        }
    }
}
