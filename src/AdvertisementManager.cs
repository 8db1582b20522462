using System;
using System.Collections.Generic;
using Assets.Scripts.Core;
using UnityEngine;

/// <summary>
/// Rewarded videos. Keeps one IAdvertisement per network, finds for a place in the game (PlayType) the
/// first network of its settings that has a video ready, shows it, and passes the network's result
/// on: the save's rewarded count, the pause before the place may show again, the per-day streak of
/// the network, the analytics and the listeners.
/// </summary>
public class AdvertisementManager : MonoSingleton<AdvertisementManager>
{
    private const string LAST_SHOW_KEY = "AdsLastShow_";
    private const string STREAK_KEY = "AdsStreak_";
    private const int SECONDS_IN_DAY = 86400;

    /// <summary>
    /// Raised after the save's rewarded count has grown.
    /// </summary>
    public static event Action OnRewardCompleteEvent;


    public AdvertisementSettings Settings { get; private set; }

    private readonly Dictionary<AdsProvider, IAdvertisement> _providers = new Dictionary<AdsProvider, IAdvertisement>();
    private PlayType _currentPlayType;
    private Action<AdsProvider> _onCompleted;
    private Action<AdsProvider> _onFailed;

    protected override void Init()
    {
        base.Init();
        DontDestroyOnLoad(gameObject);

        Settings = ResourceManager.GetAdvertisementSettings();
        _providers[AdsProvider.IronSource] = new SuperSonicAds();
        _providers[AdsProvider.GuruTraff] = new GuruTraffAds();
        foreach (IAdvertisement provider in _providers.Values)
        {
            provider.Init();
            if (Settings != null)
                provider.SetSettings(Settings);
        }
    }

    /// <summary>
    /// True when one of the place's networks has a video ready; with checkStreak a network that uses
    /// a streak and has reached its maximum for today is passed over. The place asked about is the
    /// one whose video the callers show next, so its result is counted for it.
    /// </summary>
    public bool IsReadyByType(PlayType playType, bool checkStreak)
    {
        _currentPlayType = playType;
        AdsProvider adsProvider;
        return TryGetReadyProvider(playType, checkStreak, out adsProvider);
    }

    /// <summary>
    /// True once the place's pause has gone by since its last rewarded video.
    /// </summary>
    public bool IsReadyByTime(PlayType playType)
    {
        if (Settings == null)
            return false;
        return DateTimeUtils.GetCurrentTime() - PlayerPrefs.GetInt(LAST_SHOW_KEY + playType) >= Settings.GetTime(playType);
    }

    public void CacheVideoByType(AdsProvider adsProvider, PlayType playType)
    {
        IAdvertisement provider;
        if (_providers.TryGetValue(adsProvider, out provider))
            provider.CacheVideo(playType);
    }

    /// <summary>
    /// The network's placement id for the place; null when the settings give none.
    /// </summary>
    public string GetPlacementIDByType(PlayType playType, AdsProvider adsProvider)
    {
        AdvertisementSettings.AdvertisementPlacementSettings placement = Settings == null ? null : Settings.GetPlacementSettings(playType);
        if (placement == null)
            return null;
        return placement.placementProvider.Find(x => x.adsProvider == adsProvider).placementID;
    }

    /// <summary>
    /// Shows the place's video on the first network of its settings that has one ready; that
    /// network's result is handed once to onCompleted or onFailed. Nothing is shown when none is ready.
    /// </summary>
    public void ShowRewardedVideo(PlayType playType, Action<AdsProvider> onCompleted, Action<AdsProvider> onFailed)
    {
        AdsProvider adsProvider;
        if (!TryGetReadyProvider(playType, true, out adsProvider))
        {
            DebugHelper.Log("[AdvertisementManager] no video ready " + playType, DebugLogType.Advertisement);
            return;
        }

        _currentPlayType = playType;
        _onCompleted = onCompleted;
        _onFailed = onFailed;
        _providers[adsProvider].Show(playType);
    }

    public void OnRewardedCompleted(AdsProvider adsProvider)
    {
        DebugHelper.Log("[AdvertisementManager] rewarded " + adsProvider + " " + _currentPlayType, DebugLogType.Advertisement);
        StorageController.Instance.SavesData.adsData.totalRewardedAmount++;
        PlayerPrefs.SetInt(LAST_SHOW_KEY + _currentPlayType, DateTimeUtils.GetCurrentTime());
        PlayerPrefs.SetString(STREAK_KEY + adsProvider, Today() + ":" + (GetStreak(adsProvider) + 1));
        TrackRewardedVideo(ShowResult.Finished);

        if (OnRewardCompleteEvent != null)
            OnRewardCompleteEvent();
        HandResult(_onCompleted, adsProvider);
    }

    public void OnRewardedFailed(AdsProvider adsProvider)
    {
        DebugHelper.Log("[AdvertisementManager] failed " + adsProvider + " " + _currentPlayType, DebugLogType.Advertisement);
        TrackRewardedVideo(ShowResult.Failed);
        HandResult(_onFailed, adsProvider);
    }

    /// <summary>
    /// Hands the shown video's result on to the one who showed it, once.
    /// </summary>
    private void HandResult(Action<AdsProvider> handler, AdsProvider adsProvider)
    {
        _onCompleted = null;
        _onFailed = null;
        if (handler != null)
            handler(adsProvider);
    }

    private void TrackRewardedVideo(ShowResult result)
    {
        if (AnalyticsController.HasInstance)
            AnalyticsController.Instance.TrackRewardedVideo(_currentPlayType, result);
    }

    private bool TryGetReadyProvider(PlayType playType, bool checkStreak, out AdsProvider adsProvider)
    {
        adsProvider = AdsProvider.IronSource;
        AdvertisementSettings.AdvertisementPlacementSettings placement = Settings == null ? null : Settings.GetPlacementSettings(playType);
        if (placement == null)
            return false;

        foreach (ProviderSettings providerSettings in placement.placementProvider)
        {
            IAdvertisement provider;
            if (!_providers.TryGetValue(providerSettings.adsProvider, out provider))
                continue;
            if (checkStreak && providerSettings.isUseStreak && GetStreak(providerSettings.adsProvider) >= providerSettings.maxStreakPerDay)
                continue;
            if (provider.IsReadyByPlacement(playType))
            {
                adsProvider = providerSettings.adsProvider;
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Videos the network rewarded today, kept as "day:count".
    /// </summary>
    private int GetStreak(AdsProvider adsProvider)
    {
        string[] parts = PlayerPrefs.GetString(STREAK_KEY + adsProvider, string.Empty).Split(':');
        int count;
        if (parts.Length != 2 || parts[0] != Today().ToString() || !int.TryParse(parts[1], out count))
            return 0;
        return count;
    }

    private static int Today()
    {
        return DateTimeUtils.GetCurrentTime() / SECONDS_IN_DAY;
    }
}
