// Stands in for the IronSource ads SDK for Unity (IronSource.Agent, IronSourceEvents, IronSourceError,
// IronSourcePlacement). Ads: none is ever available; showing one raises the show-failed event. Calls
// are kept and logged (PluginCallLog); nothing is sent.
using System;
using UnityEngine;

public class IronSource
{
    static readonly IronSource agent = new IronSource();
    public static IronSource Agent { get { return agent; } }

    public void init(string appKey) { PluginCallLog.Keep("IronSource", "init", appKey); }
    public void setUserId(string userId) { PluginCallLog.Keep("IronSource", "setUserId", userId); }
    /// <summary>No advertising id here: empty.</summary>
    public string getAdvertiserId() { return string.Empty; }
    public bool isRewardedVideoAvailable() { return false; }
    public bool isRewardedVideoPlacementCapped(string placementName) { return false; }

    public void showRewardedVideo(string placementName)
    {
        PluginCallLog.Keep("IronSource", "showRewardedVideo", placementName);
        IronSourceEvents.RaiseShowFailed(new IronSourceError());
    }
}

/// <summary>The SDK's event host; the events are static, as in the SDK.</summary>
public class IronSourceEvents : MonoBehaviour
{
    public static event Action onRewardedVideoAdOpenedEvent;
    public static event Action<IronSourcePlacement> onRewardedVideoAdRewardedEvent;
    public static event Action<IronSourceError> onRewardedVideoAdShowFailedEvent;
    public static event Action onRewardedVideoAdClosedEvent;

    internal static void RaiseShowFailed(IronSourceError error) { if (onRewardedVideoAdShowFailedEvent != null) onRewardedVideoAdShowFailedEvent(error); }
}

public class IronSourceError
{
}

public class IronSourcePlacement
{
}
