using System.Collections.Generic;
using Prime31;
using UnityEngine;

namespace Assets.Scripts.Controllers.Platform
{
    /// <summary>
    /// AndroidPlatform.InitPaymentServices creates this before GoogleIAB.init, so it hears the
    /// billing setup. The manager's events are static, so the listener leaves them when its object
    /// goes (a new scene makes a new one).
    /// </summary>
    public class MyGoogleIABEventListener : MonoBehaviour
    {
        private void Awake()
        {
            GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
            GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
            GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
            GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
            GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
        }

        private void OnDestroy()
        {
            GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
            GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedEvent;
            GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
            GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
            GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
        }

        private void billingSupportedEvent()
        {
            GoogleIAB.queryInventory(S.SKUS);
        }

        private void billingNotSupportedEvent(string error)
        {
            Debug.Log("billingNotSupportedEvent: " + error);
        }

        /// <summary>
        /// The SKU details give the shop its store prices; outside Android there is no platform
        /// to keep them.
        /// </summary>
        private void queryInventorySucceededEvent(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
        {
            var platform = Platf.InstSpecific<AndroidPlatform>();
            if (platform == null) return;
            platform.skuInfos = skus;
        }

        private void purchaseSucceededEvent(GooglePurchase purchase)
        {
            AndroidPlatform.OnPurchaseComplete(purchase);
        }

        private void purchaseFailedEvent(string error)
        {
            Debug.Log("purchaseFailedEvent: " + error);
        }
    }
}
