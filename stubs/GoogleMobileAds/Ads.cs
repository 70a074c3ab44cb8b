// Stand-in for the Google Mobile Ads Unity plug-in (not the real library): no network, each call logged "[Ads] ...".
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public enum AdPosition { Top, Bottom, Center }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize("smart banner");

        private readonly string description;

        private AdSize(string description) { this.description = description; }

        public override string ToString() { return description; }
    }

    public class AdRequest
    {
        private AdRequest() { }

        public class Builder
        {
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    /// <summary>A banner; like the plug-in's, it shows as soon as it is loaded.</summary>
    public class BannerView
    {
        private readonly string description;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            description = adUnitId + ", " + adSize + ", " + position;
        }

        public void LoadAd(AdRequest request) { Debug.Log("[Ads] banner requested (" + description + ")"); }

        public void Show() { Debug.Log("[Ads] banner shown"); }

        public void Hide() { Debug.Log("[Ads] banner hidden"); }
    }

    /// <summary>A full-screen ad; loading makes it ready, showing uses it up.</summary>
    public class InterstitialAd
    {
        private readonly string adUnitId;
        private bool loaded;

        public InterstitialAd(string adUnitId) { this.adUnitId = adUnitId; }

        public void LoadAd(AdRequest request)
        {
            loaded = true;
            Debug.Log("[Ads] interstitial loading (" + adUnitId + ")");
        }

        public bool IsLoaded() { return loaded; }

        public void Show()
        {
            Debug.Log(loaded ? "[Ads] interstitial shown" : "[Ads] interstitial not loaded, nothing shown");
            loaded = false;
        }
    }
}
