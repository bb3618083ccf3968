// Stand-in for the ad services (Unity Ads, Google Mobile Ads), not rebuilt: ads load at once, Show prints
// the ad and reports its end on a later frame.
using System;
using UnityEngine;

namespace UnityEngine.Advertisements {
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions { public Action<ShowResult> resultCallback; }

    public static class Advertisement {
        internal static bool ready;
        public static void Initialize(string gameId, bool testMode) => ready = true;
        public static bool IsReady() => ready;
        public static bool IsReady(string placementId) => ready;
        public static void Show() => Show("video", null);
        /// <summary>Prints the ad; the callback gets Finished on a later frame.</summary>
        public static void Show(string placementId, ShowOptions showOptions) {
            Host.Print("ad: unity " + placementId);
            var cb = showOptions?.resultCallback;
            if (cb != null) Host.Later(1f, () => cb(ShowResult.Finished));
        }
    }
}

namespace GoogleMobileAds.Api {
    public class AdRequest {
        public class Builder {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class Reward { }

    public class InterstitialAd {
        bool loaded;
        public event EventHandler<EventArgs> OnAdClosed;
        public InterstitialAd(string adUnitId) { }
        public void LoadAd(AdRequest request) => loaded = true;
        public bool IsLoaded() => loaded;
        /// <summary>Prints the ad; on a later frame it is closed.</summary>
        public void Show() {
            Host.Print("ad: interstitial");
            Host.Later(1f, () => { loaded = false; OnAdClosed?.Invoke(this, EventArgs.Empty); });
        }
        public void Destroy() => loaded = false;
    }

    public class RewardBasedVideoAd {
        internal static RewardBasedVideoAd instance;
        bool loaded;
        public static RewardBasedVideoAd Instance => instance ?? (instance = new RewardBasedVideoAd());
        public event EventHandler<Reward> OnAdRewarded;
        public void LoadAd(AdRequest request, string adUnitId) => loaded = true;
        public bool IsLoaded() => loaded;
        /// <summary>Prints the ad; on a later frame it rewards, then is unloaded.</summary>
        public void Show() {
            Host.Print("ad: rewarded video");
            Host.Later(1f, () => { OnAdRewarded?.Invoke(this, new Reward()); loaded = false; });
        }
    }
}
