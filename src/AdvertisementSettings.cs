using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Rewarded-video settings (Resources "AdvertisementSettings"): for each place in the game, the pause
/// in seconds between two rewarded videos and the networks' placements in the order they are tried;
/// the coins a journal video gives.
/// </summary>
public class AdvertisementSettings : ScriptableObject
{
    [Serializable]
    public class AdvertisementPlacementSettings
    {
        public PlayType playType;
        public int time;
        public List<ProviderSettings> placementProvider = new List<ProviderSettings>();
    }

    public int coinsJournal;
    public List<AdvertisementPlacementSettings> AdsPlacementSettings = new List<AdvertisementPlacementSettings>();

    /// <summary>
    /// Null when no entry is set for the place.
    /// </summary>
    public AdvertisementPlacementSettings GetPlacementSettings(PlayType playType)
    {
        return AdsPlacementSettings.Find(x => x.playType == playType);
    }

    /// <summary>
    /// A place without settings has no pause.
    /// </summary>
    public int GetTime(PlayType playType)
    {
        AdvertisementPlacementSettings placement = GetPlacementSettings(playType);
        return placement == null ? 0 : placement.time;
    }
}
