/*
 * Asset holding per-platform analytics identifiers, game id and client types, plus a disable flag,
 * looked up by a platform id string.
 */
using System.Linq;
using UnityEngine;

public class AnalyticsSettings : ScriptableObject
{
    [System.Serializable]
    public class PlatformSettings
    {
        public string platformId;
        public int gameId;
        public AnalyticsEnums.SNTypeEnum snType;
        public AnalyticsEnums.ClientType clientType;
    }

    [SerializeField] private PlatformSettings[] _platformSettings;
    public bool disable = true;

    public PlatformSettings GetPlatformSettings(string platformId) 
    {
        // Returns the first entry whose platformId matches exactly, or null when none does.
        return _platformSettings.FirstOrDefault(x => platformId.Equals(x.platformId));
    }
}
