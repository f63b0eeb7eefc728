// Stand-in for the Heyzap ads SDK: an ad is available after a fetch; showing one reports Heyzap's display states on later frames.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Heyzap
{
    public class HeyzapAds
    {
        public const int FLAG_NO_OPTIONS = 0;
        public const int FLAG_DISABLE_AUTOMATIC_FETCHING = 1 << 0;

        public static bool Started;
        public static int Options;

        public static void Start(string publisherId, int options)
        {
            Started = true;
            Options = options;
            Debug.Log("[Heyzap] Started " + publisherId);
        }

        public static void ShowMediationTestSuite() { Debug.Log("[Heyzap] Mediation test suite"); }

        internal static void Reset()
        {
            Started = false;
            Options = 0;
            HZInterstitialAd.Ads.Reset();
            HZVideoAd.Ads.Reset();
            HZIncentivizedAd.Ads.Reset();
            HZBannerAd.Reset();
        }
    }

    public class HZShowOptions
    {
        public string Tag { get; set; } = "default";
    }

    public class HZIncentivizedShowOptions : HZShowOptions
    {
        public string IncentivizedInfo { get; set; }
    }

    public class HZBannerShowOptions : HZShowOptions
    {
        public const string POSITION_TOP = "top";
        public const string POSITION_BOTTOM = "bottom";
        public string Position { get; set; } = POSITION_BOTTOM;
    }

    internal class HZAdKind
    {
        readonly string name;
        readonly bool incentivized;
        readonly HashSet<string> fetched = new HashSet<string>();
        public Action<string, string> Listener;

        public HZAdKind(string name, bool incentivized)
        {
            this.name = name;
            this.incentivized = incentivized;
        }

        public void Reset()
        {
            fetched.Clear();
            Listener = null;
        }

        void Report(string state, string tag, int frames)
        {
            PluginStandIns.Later(() => { if (Listener != null) Listener(state, tag); }, frames);
        }

        public void Fetch(string tag)
        {
            tag = tag ?? "default";
            fetched.Add(tag);
            // A fetch always reports available on the next frame; Heyzap can instead report
            // fetch_failed when no ad fills.
            Report("available", tag, 1);
        }

        public bool IsAvailable(string tag) { return fetched.Contains(tag ?? "default"); }

        public void Show(HZShowOptions options)
        {
            var tag = options == null || options.Tag == null ? "default" : options.Tag;
            fetched.Remove(tag);
            Debug.Log("[Heyzap] Show " + name + " '" + tag + "'");
            Report("show", tag, 1);
            // A rewarded ad always reports incentivized_result_complete; Heyzap reports
            // incentivized_result_incomplete when the user does not finish it. The states arrive
            // as show on frame 1, the result on frame 2 and hide on frame 3.
            if (incentivized) Report("incentivized_result_complete", tag, 2);
            Report("hide", tag, incentivized ? 3 : 2);
        }
    }

    public class HZInterstitialAd
    {
        internal static readonly HZAdKind Ads = new HZAdKind("interstitial", false);
        public static void Fetch(string tag) { Ads.Fetch(tag); }
        public static bool IsAvailable(string tag) { return Ads.IsAvailable(tag); }
        public static void ShowWithOptions(HZShowOptions options) { Ads.Show(options); }
        public static void SetDisplayListener(Action<string, string> listener) { Ads.Listener = listener; }
    }

    public class HZVideoAd
    {
        internal static readonly HZAdKind Ads = new HZAdKind("video", false);
        public static void Fetch(string tag) { Ads.Fetch(tag); }
        public static bool IsAvailable(string tag) { return Ads.IsAvailable(tag); }
        public static void ShowWithOptions(HZShowOptions options) { Ads.Show(options); }
        public static void SetDisplayListener(Action<string, string> listener) { Ads.Listener = listener; }
    }

    public class HZIncentivizedAd
    {
        internal static readonly HZAdKind Ads = new HZAdKind("incentivized", true);
        public static void Fetch(string tag) { Ads.Fetch(tag); }
        public static bool IsAvailable(string tag) { return Ads.IsAvailable(tag); }
        public static void ShowWithOptions(HZIncentivizedShowOptions options) { Ads.Show(options); }
        public static void SetDisplayListener(Action<string, string> listener) { Ads.Listener = listener; }
    }

    public class HZBannerAd
    {
        static Action<string, string> listener;
        static HZBannerShowOptions showing;

        internal static void Reset()
        {
            listener = null;
            showing = null;
        }

        public static void SetDisplayListener(Action<string, string> listener) { HZBannerAd.listener = listener; }

        public static void ShowWithOptions(HZBannerShowOptions options)
        {
            showing = options ?? new HZBannerShowOptions();
            Debug.Log("[Heyzap] Banner '" + showing.Tag + "' at " + showing.Position);
            var tag = showing.Tag;
            PluginStandIns.Later(() => { if (listener != null) listener("loaded", tag); });
        }

        public static void Hide() { showing = null; }

        /// <summary>A 320x50 dp banner on a 360 dp wide screen, at the shown position; false when no banner shows.</summary>
        public static bool GetCurrentBannerDimensions(out Rect banner)
        {
            // Fixed size scaled from an assumed 360 dp width rather than measured from a real
            // banner. For example, with a 1080 px wide screen, s is 3, so the banner is 960 by 150
            // px at x 60, and at the bottom its y is the screen height minus 150.
            float s = Screen.width / 360f, w = 320 * s, h = 50 * s;
            banner = showing == null ? new Rect() : new Rect((Screen.width - w) / 2, showing.Position == HZBannerShowOptions.POSITION_TOP ? 0 : Screen.height - h, w, h);
            return showing != null;
        }
    }
}
