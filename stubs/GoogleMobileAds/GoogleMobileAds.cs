// Stand-in for the Google Mobile Ads (AdMob) Unity API: an interstitial loads on a later frame and reports opening and closing when shown.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class InterstitialAd
    {
        public readonly string AdUnitId;
        bool loaded, destroyed;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;

        public InterstitialAd(string adUnitId) { AdUnitId = adUnitId; }

        void Raise(EventHandler<EventArgs> handler) { if (!destroyed && handler != null) handler(this, EventArgs.Empty); }

        public void LoadAd(AdRequest request)
        {
            // Loading always succeeds on a later frame and OnAdFailedToLoad is never raised,
            // unlike the real SDK, which reports network or no-fill failures.
            PluginStandIns.Later(() =>
            {
                if (destroyed) return;
                loaded = true;
                Raise(OnAdLoaded);
            });
        }

        public bool IsLoaded() { return loaded; }

        public void Show()
        {
            if (!loaded || destroyed) return;
            loaded = false;
            Debug.Log("[AdMob] Show interstitial " + AdUnitId);
            PluginStandIns.Later(() => Raise(OnAdOpening));
            PluginStandIns.Later(() => Raise(OnAdClosed), 2);
        }

        public void Destroy() { destroyed = true; }
    }
}
