/*
 * Static helpers for Android device details: the advertising ID arrives through a Unity callback
 * and is read later, the install referrer is returned as stored, and the OS version is parsed from
 * Unity's system string.
 */
using System.Text.RegularExpressions;
using UnityEngine;

public static class AndroidUtils
{
    /// <summary>
    /// Created once and then reused, so repeated requests pass the same delegate instance.
    /// </summary>
    private static Application.AdvertisingIdentifierCallback _advertisingIdentifierCallback;
    private static bool _installReferrerReceived;
    private static string _installReferrer;
    private static string _advertisingId;
    
    /// <summary>
    /// Null until OnGetAdvertisingId has run after RequestAdvertisingIdAsync.
    /// </summary>
    public static string GetAdvertisingId() => _advertisingId;

    public static void RequestAdvertisingIdAsync()
    {
	    if (_advertisingIdentifierCallback == null)
		    _advertisingIdentifierCallback = OnGetAdvertisingId;
	    
	    Application.RequestAdvertisingIdentifierAsync(_advertisingIdentifierCallback);
    }

    public static string GetInstallReferrer()
    {
	    if (!_installReferrerReceived)
	    {
		    _installReferrerReceived = true;
	    }

	    Debug.LogFormat("GET INSTALL REFERRER {0}", _installReferrer ?? "null");

	    return _installReferrer;
    }

    public static string GetAndroidOSVersion()
    {
	    string osVersion = SystemInfo.operatingSystem;
	    // For example, "Android OS 8.1.0 / API-27" gives "8.1.0"; a string with no dotted number
	    // after the prefix is returned unchanged.
	    Match match = _osVersionRegex.Match(osVersion);
	    
	    if (match.Success)
		    osVersion = match.Groups[1].Value;

	    return osVersion;
    }

    private static Regex _osVersionRegex = new Regex(@"Android OS (\d+\.\d+(\.\d+)?)");

    private static void OnGetAdvertisingId(string advertisingId, bool trackingEnabled, string errorMsg)
    {
	    _advertisingId = advertisingId;
	    if(ResourceManager.GetGeneralSettings().DebugMode2)
			Debug.LogFormat("ADVERTISING ID RECEIVED {0}, {1}, {2}", _advertisingId, trackingEnabled, errorMsg);
    }
}
