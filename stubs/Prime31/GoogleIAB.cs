// Stand-in for the Prime31 Google In-App Billing plug-in (not the real library): no store, each call logged
// "[Store] ...". Purchases are refused unpaid; only a test's own MakeNextPurchasePaid() call lets one through.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Prime31
{
    /// <summary>
    /// Only productId is read from the dictionary; the plug-in's purchase object also carries other
    /// fields, such as the order id, purchase token and signature, which this stub lacks.
    /// </summary>
    public class GooglePurchase
    {
        public GooglePurchase(Dictionary<string, object> dict)
        {
            object value;
            if (dict.TryGetValue("productId", out value)) productId = value as string;
        }

        public string productId { get; private set; }
    }

    /// <summary>
    /// Only the product id and price are kept; the plug-in's SKU details also include a title, a
    /// description and other fields, which this stub does not have.
    /// </summary>
    public class GoogleSkuInfo
    {
        public GoogleSkuInfo(string productId, string price)
        {
            this.productId = productId;
            this.price = price;
        }

        public string productId { get; private set; }
        public string price { get; private set; }
    }

    public static class GoogleIABManager
    {
        public static event Action billingSupportedEvent;
        public static event Action<string> billingNotSupportedEvent;
        public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
        public static event Action<GooglePurchase> purchaseSucceededEvent;
        public static event Action<string> purchaseFailedEvent;

        internal static void BillingSupported() { if (billingSupportedEvent != null) billingSupportedEvent(); }

        internal static void QueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
        {
            if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(purchases, skus);
        }

        internal static void PurchaseSucceeded(GooglePurchase purchase) { if (purchaseSucceededEvent != null) purchaseSucceededEvent(purchase); }

        internal static void PurchaseFailed(string error) { if (purchaseFailedEvent != null) purchaseFailedEvent(error); }
    }

    public static class GoogleIAB
    {
        // The stand-in store's own price list.
        private static readonly Dictionary<string, string> prices = new Dictionary<string, string>
        {
            { "com.meldefen.shikaku.hints1", "$0.99" },
            { "com.meldefen.shikaku.hints2", "$2.99" },
            { "com.meldefen.shikaku.hints3", "$5.99" },
        };

        private static bool nextPurchasePaid;

        /// <summary>Test hook: the next purchaseProduct call succeeds as paid. Nothing else ever pays.</summary>
        public static void MakeNextPurchasePaid()
        {
            nextPurchasePaid = true;
            Debug.Log("[Store] next purchase will be paid (test)");
        }

        public static void enableLogging(bool shouldEnable)
        {
            Debug.Log("[Store] logging " + (shouldEnable ? "on" : "off"));
        }

        /// <summary>Starts billing; the stand-in store always reports billing as supported.</summary>
        public static void init(string publicKey)
        {
            Debug.Log("[Store] init: billing supported");
            GoogleIABManager.BillingSupported();
        }

        /// <summary>Answers with no owned purchases and the price of each requested SKU the store knows.</summary>
        public static void queryInventory(string[] skus)
        {
            var infos = (skus ?? new string[0]).Where(prices.ContainsKey)
                .Select(sku => new GoogleSkuInfo(sku, prices[sku])).ToList();
            Debug.Log("[Store] inventory: " + string.Join(", ", infos.Select(i => i.productId + " " + i.price).ToArray()));
            GoogleIABManager.QueryInventorySucceeded(new List<GooglePurchase>(), infos);
        }

        public static void purchaseProduct(string sku)
        {
            if (!nextPurchasePaid)
            {
                Debug.Log("[Store] purchase " + sku + " refused: unpaid");
                GoogleIABManager.PurchaseFailed("unpaid: purchase refused by the store stand-in");
                return;
            }
            nextPurchasePaid = false;
            Debug.Log("[Store] purchase " + sku + " paid");
            GoogleIABManager.PurchaseSucceeded(new GooglePurchase(new Dictionary<string, object> { { "productId", sku } }));
        }
    }
}
