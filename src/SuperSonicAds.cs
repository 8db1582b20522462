/*
 * Adapts the ironSource mediation SDK to IAdvertisement. Init sets the app key and the device
 * identifier as user id, makes sure an IronSourceEvents component lives on a persistent
 * GameObject, and subscribes four static rewarded-video events. Readiness combines global rewarded
 * availability with per-placement capping. Reward and show-failure events go to
 * AdvertisementManager, and the opened/closed pair pauses and resumes play in the macOS editor.
 * SetSettings only stores the settings for use when a video closes.
 */
using UnityEngine;

/// <summary>
/// для показа видиоролика в режиме медиации.
/// ironSourceEventManager: обрабатывает события просмотра видео. Вначале запускается событие "onRewardedVideoAdOpenedEvent" 
/// которое ставит паузу. По окончании идет событие "onRewardedVideoAdRewardedEvent" где выдается вознаграждение и "onRewardedVideoAdClosedEvent"
/// </summary>
public class SuperSonicAds : IAdvertisement
{
    private string appKey;
    public IronSourceEvents ironSourceEventManager;

    private AdvertisementSettings settings;

    public SuperSonicAds()
    {
    }

    public void Init()
    {
        appKey = "YOUR_IRONSOURCE_APP_KEY";

        IronSource.Agent.init(appKey);
        IronSource.Agent.setUserId(SystemInfo.deviceUniqueIdentifier);

        // Unity's object-to-bool conversion also treats a destroyed component as missing, so a new
        // one is created in that case.
        if (!ironSourceEventManager)
        {
            ironSourceEventManager = new GameObject().AddComponent<IronSourceEvents>();
            // Keeps the event component alive across scene loads so SDK callbacks still reach the
            // handlers.
            Object.DontDestroyOnLoad(ironSourceEventManager.gameObject);
        }

        // The events are static, so each further Init call adds duplicate subscriptions.
        IronSourceEvents.onRewardedVideoAdOpenedEvent += IronSourceEvents_onRewardedVideoAdOpenedEvent;
        IronSourceEvents.onRewardedVideoAdRewardedEvent += IronSourceEvents_onRewardedVideoAdRewardedEvent;
        IronSourceEvents.onRewardedVideoAdShowFailedEvent += IronSourceEvents_onRewardedVideoAdShowFailedEvent;
        IronSourceEvents.onRewardedVideoAdClosedEvent += IronSourceEvents_onRewardedVideoAdClosedEvent;
    }

    public void SetSettings(AdvertisementSettings settings)
    {
        this.settings = settings;
    }

    public void CacheVideo(PlayType playType)
    {
        DebugHelper.LogWarning("Didn`t implement for this provider!", DebugLogType.Important);
    }

    private void IronSourceEvents_onRewardedVideoAdOpenedEvent()
    {
        if (Application.platform == RuntimePlatform.OSXEditor)
        {
            Time.timeScale = 0;
            AudioListener.volume = 0;
        }
    }

    /// <summary>
    /// Play is resumed at time scale 1 and full volume, not at the values it had before the video
    /// opened.
    /// </summary>
    private void IronSourceEvents_onRewardedVideoAdClosedEvent()
    {
        if (Application.platform == RuntimePlatform.OSXEditor)
        {
            Time.timeScale = 1;
            AudioListener.volume = 1;
        }

        // Nothing is cached here until SetSettings has supplied settings.
        if (settings != null)
        {
            foreach (AdvertisementSettings.AdvertisementPlacementSettings placement in settings.AdsPlacementSettings)
            {
                GuruTraffSDK.GuruTraff.CacheVideo(placement.placementProvider.Find((x) => x.adsProvider == AdsProvider.IronSource).placementID);
            }
        }
    }

    // Показ ошибок
    private void IronSourceEvents_onRewardedVideoAdShowFailedEvent(IronSourceError obj)
    {
        MonoSingleton<AdvertisementManager>.Instance.OnRewardedFailed(AdsProvider.IronSource);
    }

    // Получение вознаграждения
    private void IronSourceEvents_onRewardedVideoAdRewardedEvent(IronSourcePlacement obj)
    {
        MonoSingleton<AdvertisementManager>.Instance.OnRewardedCompleted(AdsProvider.IronSource);
    }

    // Проверка на возможность показа рекламы 
    public bool IsReadyByPlacement(PlayType playType)
    {
        string placement = MonoSingleton<AdvertisementManager>.Instance.GetPlacementIDByType(playType, AdsProvider.IronSource);

        DebugHelper.Log(string.Format("IronSource.IsReadyVideo: {0}", (IronSource.Agent.isRewardedVideoAvailable() && !IronSource.Agent.isRewardedVideoPlacementCapped(placement)).ToString()), DebugLogType.Advertisement);
        return IronSource.Agent.isRewardedVideoAvailable() && !IronSource.Agent.isRewardedVideoPlacementCapped(placement);
    }

    public void Show(PlayType playType)
    {
        // Show does not check readiness; the result comes back through the rewarded or show-failed
        // events.
        string placement = MonoSingleton<AdvertisementManager>.Instance.GetPlacementIDByType(playType, AdsProvider.IronSource);

        IronSource.Agent.showRewardedVideo(placement);
        DebugHelper.Log("[IronSource.Show] place: " + placement, DebugLogType.Important);
    }
}
