/*
 * Adapts the GuruTraff rewarded-video SDK to the IAdvertisement interface used by
 * AdvertisementManager. Init has to run first: it initialises the SDK, sets the device identifier
 * as the user id and subscribes the four video events. SetSettings and CacheVideo preload videos
 * by placement ID. IsReadyByPlacement and Show turn a PlayType into a GuruTraff placement ID
 * through AdvertisementManager. The SDK callbacks then report failure or reward back to the
 * manager, and the close handler caches the next video.
 */
using System;
using UnityEngine;

/// <summary>
/// для показа видиоролика
/// VideoReceiveReward - выдача вознаграждениия
/// VideoDidFailToLoad - ошибки, VideoWindowWillDisplay - запуск видиоролика, VideoWindowDidClose - окончание
/// </summary>
public class GuruTraffAds : IAdvertisement
{
    private const string APP_ID = "YOUR_GURUTRAFF_APP_ID";
    private const string USDCode = "USD";
    private const string SignaturePattern = ".*\"signature\":\"(.*?)\".*";
    private const int SignatureIndex = 1;

    public GuruTraffAds()
    {
    }

    /// <summary>
    /// Each call adds the four handlers again, so a second call would make every event run its
    /// handler twice.
    /// </summary>
    public void Init()
    {
        // Initialize SDK
        GuruTraffSDK.GuruTraff.Initialize(APP_ID);

        GuruTraffSDK.GuruTraff.AppUserId = SystemInfo.deviceUniqueIdentifier;
        DebugHelper.Log("GuruTraff.AppUserId " + SystemInfo.deviceUniqueIdentifier, DebugLogType.Advertisement);

        GuruTraffSDK.GuruTraff.VideoDidFailToLoad += VideoDidFailToLoad;
        GuruTraffSDK.GuruTraff.VideoReceiveReward += VideoReceiveReward;
        GuruTraffSDK.GuruTraff.VideoWindowDidClose += VideoWindowDidClose;
        GuruTraffSDK.GuruTraff.VideoWindowWillDisplay += VideoWindowWillDisplay;
    }

    public void SetSettings(AdvertisementSettings settings)
    {
        //Инишалайзим каждый плейсмент, чтобы поставить в кэш.
        foreach (AdvertisementSettings.AdvertisementPlacementSettings placement in settings.AdsPlacementSettings)
        {
            // Uses the first provider entry marked GuruTraff for each placement, and caches every
            // configured placement whether or not it is shown later.
            GuruTraffSDK.GuruTraff.CacheVideo(placement.placementProvider.Find((x) => x.adsProvider == AdsProvider.GuruTraff).placementID);
        }
    }

    public bool IsReadyByPlacement(PlayType playType)
    {
        // The SDK is asked twice, once for the log and once for the result, so the logged value
        // and the returned value come from separate calls.
        string placement = MonoSingleton<AdvertisementManager>.Instance.GetPlacementIDByType(playType, AdsProvider.GuruTraff);
        DebugHelper.Log(string.Format("GuruTraff.IsReadyVideo: {0}", GuruTraffSDK.GuruTraff.IsReadyVideo(placement).ToString()), DebugLogType.Advertisement);
        return GuruTraffSDK.GuruTraff.IsReadyVideo(placement);
    }

    /// <summary>
    /// Static, so purchase code can call it without an adapter instance. A null product is ignored;
    /// otherwise its product data is sent to the SDK as a purchase event.
    /// </summary>
    public static void OnPurchase(IAPMobileProduct mobileProduct)
    {
        if (mobileProduct == null)
        {
            return;
        }
        GuruTraffSDK.GuruTraff.PurchaseEvent(mobileProduct.MobileProductData);
        DebugHelper.Log("[GuruTraffAds] OnPurchase", DebugLogType.Important);
    }

    public void Show(PlayType playType)
    {
        // Show does not check readiness itself; the outcome arrives later through the reward,
        // failure or close handlers.
        string placement = MonoSingleton<AdvertisementManager>.Instance.GetPlacementIDByType(playType, AdsProvider.GuruTraff);
        GuruTraffSDK.GuruTraff.ShowVideo(placement);
        DebugHelper.Log("[GuruTraffAds.Show] place: " + placement, DebugLogType.Important);
    }

    public void CacheVideo(PlayType playType)
    {
        string placement = MonoSingleton<AdvertisementManager>.Instance.GetPlacementIDByType(playType, AdsProvider.GuruTraff);
        GuruTraffSDK.GuruTraff.CacheVideo(placement);
    }

    private void VideoDidFailToLoad(string placement, GuruTraffSDK.AdError err)
    {
        // Reported as a rewarded failure for the whole provider, whichever placement failed to
        // load.
        MonoSingleton<AdvertisementManager>.Instance.OnRewardedFailed(AdsProvider.GuruTraff);
        DebugHelper.Log("VideoDidFailToLoad: " + placement + ", error: " + err.ToString(), DebugLogType.Advertisement);
    }

    private void VideoReceiveReward(string placement)
    {
        MonoSingleton<AdvertisementManager>.Instance.OnRewardedCompleted(AdsProvider.GuruTraff);
    }

    private void VideoWindowWillDisplay(string placement)
    {
        // The game is paused and muted only when running in the macOS editor.
        if (Application.platform == RuntimePlatform.OSXEditor)
        {
            Time.timeScale = 0;
            AudioListener.volume = 0;
        }
    }

    private void VideoWindowDidClose(string placement)
    {
        // Time scale and volume are reset to 1, not to the values they had before the video
        // opened.
        if (Application.platform == RuntimePlatform.OSXEditor)
        {
            Time.timeScale = 1;
            AudioListener.volume = 1;
        }

        // Caches the same placement again so that the next show of it has a video loaded.
        GuruTraffSDK.GuruTraff.CacheVideo(placement);
    }

    [Serializable]
    public class ReceiptAndroid
    {
        public string Payload;
    }

    [Serializable]
    public class ReceiptWithSignature
    {
        public string signature;
        public string json;
    }
}
