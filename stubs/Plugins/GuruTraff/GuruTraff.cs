// Stands in for the GuruTraff ads SDK (GuruTraffSDK.GuruTraff, AdError). Ads: no video is ever ready;
// caching loads nothing, and showing one raises VideoDidFailToLoad. Calls are kept and logged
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
        public static bool IsReadyVideo(string placement) { return false; }
        /// <summary>product: the store's product (UnityEngine.Purchasing.Product); only kept.</summary>
        public static void PurchaseEvent(object product) { PluginCallLog.Keep("GuruTraff", "PurchaseEvent", product); }

        public static void ShowVideo(string placement)
        {
            PluginCallLog.Keep("GuruTraff", "ShowVideo", placement);
            if (VideoDidFailToLoad != null) VideoDidFailToLoad(placement, AdError.NoFill);
        }
    }
}
