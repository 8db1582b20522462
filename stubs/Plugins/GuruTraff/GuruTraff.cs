// Stands in for the GuruTraff ads SDK (GuruTraffSDK.GuruTraff, AdError). Ads: no video is ready
// unless a test's own call sets GuruTraff.NextVideoRewarded (see there); caching loads nothing, and
// showing one that isn't ready raises VideoDidFailToLoad. Calls are kept and logged
// (PluginCallLog); nothing is sent.
using System;

namespace GuruTraffSDK
{
    public enum AdError { NoFill }

    public static class GuruTraff
    {
        public static event Action<string, AdError> VideoDidFailToLoad;
        public static event Action<string> VideoReceiveReward;
        public static event Action<string> VideoWindowDidClose;
        public static event Action<string> VideoWindowWillDisplay;

        public static string AppUserId { get; set; }

        public static void Initialize(string appId) { PluginCallLog.Keep("GuruTraff", "Initialize", appId); }
        public static void CacheVideo(string placement) { PluginCallLog.Keep("GuruTraff", "CacheVideo", placement); }
        /// <summary>Test-only switch: when a test sets it, a video is ready for every placement, and
        /// the next ShowVideo plays it to its reward (true: displayed, rewarded, closed) or fails to
        /// load it (false); that show resets it. Nothing in the program sets it.</summary>
        public static bool? NextVideoRewarded { get; set; }

        public static bool IsReadyVideo(string placement) { return NextVideoRewarded.HasValue; }
        /// <summary>product: the store's product (UnityEngine.Purchasing.Product); only kept.</summary>
        public static void PurchaseEvent(object product) { PluginCallLog.Keep("GuruTraff", "PurchaseEvent", product); }

        public static void ShowVideo(string placement)
        {
            PluginCallLog.Keep("GuruTraff", "ShowVideo", placement);
            bool rewarded = NextVideoRewarded == true;
            NextVideoRewarded = null;
            if (!rewarded)
            {
                if (VideoDidFailToLoad != null) VideoDidFailToLoad(placement, AdError.NoFill);
                return;
            }
            if (VideoWindowWillDisplay != null) VideoWindowWillDisplay(placement);
            if (VideoReceiveReward != null) VideoReceiveReward(placement);
            if (VideoWindowDidClose != null) VideoWindowDidClose(placement);
        }
    }
}
