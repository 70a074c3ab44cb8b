/*
 * Wraps the Google Mobile Ads banner and interstitial in static calls that share one banner and
 * one interstitial for the whole app, and every request or show first checks the ads-off flag in
 * the current save. RequestBanner creates and loads a bottom smart banner once, and HideBanner and
 * ShowBanner then toggle that same view. ShowInterstitial shows a loaded interstitial, or
 * otherwise starts a load through RequestInterstitial, so the first call usually only loads and a
 * later call displays.
 */
using GoogleMobileAds.Api;
using UnityEngine;

namespace Assets.Scripts.Ads
{
    public class AdMob
    {
        /// <summary>
        /// Null until RequestBanner runs, so Hide and Show do nothing before the first request.
        /// </summary>
        private static BannerView bannerView;

        private static InterstitialAd interstitial;

        /// <summary>
        /// Read from Main.Instance on every access, so a changed isAdsOff applies on the next call.
        /// </summary>
        private static Assets.Scripts.Domain.Save save
        {
            get
            {
                return Main.Instance.save;
            }
        }

        public static void RequestBanner()
        {
            if (save.isAdsOff)
            {
                return;
            }

            string adUnitId = "ca-app-pub-0000000000000000/0000000000";
            // Later calls return here, so only one banner is ever created and loaded.
            if (bannerView != null)
            {
                return;
            }
            bannerView = new BannerView(adUnitId, AdSize.SmartBanner, AdPosition.Bottom);
            AdRequest request = new AdRequest.Builder().Build();
            bannerView.LoadAd(request);
        }

        public static void HideBanner()
        {
            if (bannerView == null)
            {
                return;
            }
            bannerView.Hide();
        }

        public static void ShowBanner()
        {
            if (save.isAdsOff)
            {
                return;
            }
            if (bannerView == null)
            {
                return;
            }
            bannerView.Show();
        }

        public static void RequestInterstitial()
        {
            if (save.isAdsOff)
            {
                return;
            }
            string adUnitId = "ca-app-pub-0000000000000000/1111111111";

            // Three cases: already loaded does nothing, existing but unloaded reloads the same
            // object, and none yet creates a new one.
            if (interstitial != null && interstitial.IsLoaded())
            {
                return;
            }
            if (interstitial != null && !interstitial.IsLoaded())
            {
                interstitial.LoadAd(new AdRequest.Builder().Build());
                return;
            }
            interstitial = new InterstitialAd(adUnitId);
            AdRequest request = new AdRequest.Builder().Build();
            interstitial.LoadAd(request);
        }

        public static void ShowInterstitial()
        {
            if (save.isAdsOff)
            {
                return;
            }
            // Nothing is shown when not ready; the load started here lets a later call succeed.
            if (interstitial == null || !interstitial.IsLoaded())
            {
                RequestInterstitial();
                return;
            }
            interstitial.Show();
        }

        /// <summary>
        /// Only hides the banner and leaves isAdsOff unchanged, so a later ShowBanner can display
        /// it again while the flag is false.
        /// </summary>
        public static void DisableAds()
        {
            if (bannerView != null)
            {
                bannerView.Hide();
            }
        }
    }
}
