/*
 * Build and runtime configuration asset, edited in the Inspector and read through properties. Most
 * getters return serialized fields directly. The log-toggle properties instead prefer a value
 * stored in PlayerPrefs and write back to it, so a choice made at runtime outlasts the asset's
 * value. Several flags are forced off when the environment is Production, and the environment also
 * selects which server base URL is used, while bundle versions combine the major version enum with
 * a numeric iteration.
 */
using System;
using UnityEngine;
using BackOfficeSDK;
using System.Linq;


public class GeneralSettings : ScriptableObject
{
	/// <summary>
	/// These values double as indexes into _serverBaseUrl, so the array order must match:
	/// Development at 0 up to Production at 3.
	/// </summary>
	public enum EEnvironment
	{
		Development = 0,
		Test = 1,
		Staging = 2,
		Production = 3
	}


	#region Fields

	[SerializeField]
	[Header ("Build Settings")]
	bool _debugMode;


	[SerializeField]
	bool _logsEnabled;


	[SerializeField][HideInInspector]
	bool _backOfficeLogsEnabled;


	[HideInInspector]
	[SerializeField]
	bool _devtodevLogsEnabled;


	[SerializeField][HideInInspector]
	bool _appsFlyerLogsEnabled;


	[SerializeField][HideInInspector]
	bool _FBLogsEnabled;


	[SerializeField]
	[Header("Analytics")]
	bool _disableBackOfficeAnalytics;


	[SerializeField]
	bool _disableD2DAnalytics;

	
	[SerializeField]
	bool _disableFBAnalytics;


	[SerializeField]
	bool _disableAppsFlyerAnalytics;


	[SerializeField]
	bool _FBAnalyticsTestEnable;


	[SerializeField]
	bool _appsFlyerTestEnabled;


	[SerializeField]
	[Header("Server")]
	bool _serverApiLogsEnabled;


	[SerializeField]
	[Header("Debug")]
	bool _clearIosKeychain;


	[SerializeField]
	bool _debugBuild;


	[SerializeField]
	bool _debugLogin;

	
	[SerializeField]
	bool _debugApiRequests;


	[SerializeField]
	bool _debugIAP;


	[SerializeField]
	bool _debugBundleLoading;


	[SerializeField]
	bool _debugLocalNotify;


	[SerializeField]
	bool _debugVideoPlayer;


	[SerializeField]
	bool _debugSpecialOffers;


	[SerializeField]
	bool _debugProducts;


	[SerializeField]
	bool _debugGPS;


	[SerializeField]
	[Tooltip("Все FUE считаются находящимися в ScheduledFUEs")]
	bool _forceFUE;


	[SerializeField]
	bool _testQuests;


	[SerializeField]
	bool _loadOnlyHD;


	[SerializeField]
	int _cacheExpirationDelay;


	[SerializeField]
	EMajorBundleVersion _majorBundleVersion;


	[SerializeField]
	int _bundleVersion;


	/// <summary>
	/// Multiplier applied to _bundleVersion in MajorBundleVersionInt; it is not serialized, so
	/// Inspector edits can't change it.
	/// </summary>
	int BUNDLE_VERSION_ITERATION = 10;


	[SerializeField]
	string _androidVersionCode;


	[SerializeField]
	string _iosBuildNumber;


	[SerializeField]
	string _webglBuildNumber;


	[SerializeField]
	EEnvironment _environment;


	[SerializeField]
	EScreenSleepTimeout _screenSleepTimeout;


	[SerializeField]
	bool _isEnableCheats;


	/// <summary>
	/// Public and unconditional: when true, IsEnableCheats returns true even in Production.
	/// </summary>
	public bool isForceEnableCheats = false;


	[SerializeField]
	bool _isEnableTimeCheats;


	[SerializeField]
	int _overrideToyLevel;


	[Header("Server Settings")]


	[SerializeField]
	bool _disableServerInEditMode;


	[SerializeField]
	bool _disableAssetBundlesInEditMode = true;


	[SerializeField]
	bool _loadBundlesFromStreamingAssets = true;


	[SerializeField]
	public bool useLocalSave;


	/// <summary>
	/// Indexed by (int)_environment in GetBaseURL, so it needs at least four entries for Production
	/// to resolve.
	/// </summary>
	[SerializeField]
	string[] _serverBaseUrl;

	#endregion


	#region Properties

	public EEnvironment environment
	{
		set { _environment = value; }
	}


	#region Debug Properties

	public bool TestQuests => _testQuests;


	public bool DebugBuild => _debugBuild;


	public bool DebugMode => _debugMode;


	public bool DebugMode2 => _debugMode;


	public bool DebugDailyBonus => false;


	public bool DebugSendAskLives => true;


	public bool DebugMode3 => true;


	public bool DebugLogin => _debugLogin;


	public bool DebugApiRequests => _debugApiRequests;


	public bool DebugIAP => _debugIAP;


	public bool DebugLocalNotify => _debugLocalNotify;


	public bool DebugVideoPlayer => _debugVideoPlayer;


	public bool DebugSpecialOffers => _debugSpecialOffers;


	public bool DebugProducts => _debugProducts;


	public bool DebugGPS => _debugGPS;

	#endregion
	

	public bool LogsEnabled
	{
		// Once the UnityLogs key exists in PlayerPrefs, it wins over the serialized flag; the
		// stored int is converted so any nonzero value reads as true.
		get { return PlayerPrefs.HasKey("UnityLogs") ? Convert.ToBoolean(PlayerPrefs.GetInt("UnityLogs")) : _logsEnabled; }
		// Setting also switches Unity's logger on or off immediately and flushes PlayerPrefs to
		// disk.
		set
		{
			_logsEnabled = value;
			Debug.unityLogger.logEnabled = value;
			PlayerPrefs.SetInt("UnityLogs", value ? 1 : 0);
			PlayerPrefs.Save();
		}
	}


	public bool IsD2DAnalyticsDisabled => _disableD2DAnalytics;


	public bool IsBOAnalyticsDisabled => _disableBackOfficeAnalytics;


	public bool IsFBAnalyticsDisabled => _disableFBAnalytics;


	public bool IsAppsFlyerAnalyticsDisabled => _disableAppsFlyerAnalytics;


	public bool BackOfficeLogsEnabled
	{
		// Falls back to the serialized field only until the setter has written the BackOfficeLogs
		// key; ClearPrefs removes the key and restores the fallback.
		get { return PlayerPrefs.HasKey("BackOfficeLogs") ? Convert.ToBoolean(PlayerPrefs.GetInt("BackOfficeLogs")) : _backOfficeLogsEnabled; }
		set
		{
			_backOfficeLogsEnabled = value;
			BackOffice.LogEnable = LogsEnabled;
			PlayerPrefs.SetInt("BackOfficeLogs", value ? 1 : 0);
			PlayerPrefs.Save();
		}
	}


	public bool DevtodevLogsEnabled
	{
		get { return PlayerPrefs.HasKey("D2DevLogs") ? Convert.ToBoolean(PlayerPrefs.GetInt("D2DevLogs")) : _devtodevLogsEnabled; }
		set
		{
			_devtodevLogsEnabled = value;
			DevToDev.Analytics.SetActiveLog(LogsEnabled);
			PlayerPrefs.SetInt("D2DevLogs", value ? 1 : 0);
			PlayerPrefs.Save();
		}
	}


	public bool AppsFlyerLogsEnabled
	{
		get { return PlayerPrefs.HasKey("AppsFlyerLogs") ? Convert.ToBoolean(PlayerPrefs.GetInt("AppsFlyerLogs")) : _appsFlyerLogsEnabled; }
		set
		{
			_appsFlyerLogsEnabled = value;
			AppsFlyer.setIsDebug(LogsEnabled);
			PlayerPrefs.SetInt("AppsFlyerLogs", value ? 1 : 0);
			PlayerPrefs.Save();
		}
	}


	public bool FBLogsEnabled
	{
		get { return PlayerPrefs.HasKey("FBLogs") ? Convert.ToBoolean(PlayerPrefs.GetInt("FBLogs")) : _FBLogsEnabled; }
		set
		{
			_FBLogsEnabled = value;
			PlayerPrefs.SetInt("FBLogs", value ? 1 : 0);
			PlayerPrefs.Save();
		}
	}


	public bool ServerApiLogsEnabled => _serverApiLogsEnabled;


	/// <summary>
	/// Forced false in Production whatever the serialized flag says; in other environments the flag
	/// is returned as set.
	/// </summary>
	public bool IsAppsFlyerTestEnabled => _environment == EEnvironment.Production ? false : _appsFlyerTestEnabled;


	public bool IsFBAnalyticsTestEnabled => _environment == EEnvironment.Production ? false : _FBAnalyticsTestEnable;


	public bool ClearIosKeychain => _clearIosKeychain;


	public bool DebugBundleLoading => _debugBundleLoading;


	public bool ForceFue => _forceFUE;


	public bool LoadOnlyHD => _loadOnlyHD;


	/// <summary>
	/// Example: Production with _isEnableCheats true gives false unless isForceEnableCheats is set,
	/// while Staging with the flag true gives true.
	/// </summary>
	public bool IsEnableCheats => isForceEnableCheats || (_environment == EEnvironment.Production ? false : _isEnableCheats);


	public bool IsEnableTimeCheats => _isEnableTimeCheats;


	public int OverrideToyLevel => _overrideToyLevel;


	public bool DisableAssetBundlesInEditMode => _disableAssetBundlesInEditMode;

	
	public bool LoadBundlesFromStreamingAssets => _loadBundlesFromStreamingAssets;


	public int CacheExpirationDelay => _cacheExpirationDelay;


	public EMajorBundleVersion MajorBundleVersion
	{
		get { return _majorBundleVersion; }
		set { _majorBundleVersion = value; }
	}


	public int BundleVersion => _bundleVersion;


	public string AndroidVersionCode { get { return _androidVersionCode; } set { _androidVersionCode = value; } }


	public string IosBuildNumber { get { return _iosBuildNumber; } set { _iosBuildNumber = value; } }


	public string WebglBuildNumber { get { return _webglBuildNumber; } set { _webglBuildNumber = value; } }


	public EEnvironment Environment
	{
		get { return _environment; }
		set { _environment = value; }
	}


	public EScreenSleepTimeout ScreenSleepTimeout => _screenSleepTimeout;

	#endregion


	void OnValidate()
	{
		// Runs in the editor when the asset is loaded or edited, so the logger state follows the
		// effective LogsEnabled value, including a PlayerPrefs override.
		Debug.unityLogger.logEnabled = LogsEnabled;
	}

	#region Methods


	public enum EScreenSleepTimeout
	{
		SystemSettings = -2, // see SleepTimeout.SystemSetting
		NeverSleep = -1, // see SleepTimeout.NeverSleep
		Min_1 = 60,
		Min_5 = 300
	}


	public enum EMajorBundleVersion
	{
		Test = 1,
		Dev = 2,
		Staging = 3,
		Production = 4
	}


	/// <summary>
	/// Example: Staging (3) with _bundleVersion 5 gives 3 + 5 * 10 = 53; the major version stays in
	/// the last digit only while it is below 10.
	/// </summary>
	public int MajorBundleVersionInt => (int)MajorBundleVersion + BundleVersion * BUNDLE_VERSION_ITERATION;


	#region Server


	public string GetBaseURL()
	{
		// An environment value beyond the array's length throws IndexOutOfRangeException.
		return _serverBaseUrl[(int)_environment];
	}


	public string GetBundlesLoadURL()
	{
		// Example: a base URL X yields X/bundles; no slash is trimmed, so a base ending in one
		// gives a double slash.
		return GetBaseURL() + "/bundles";
	}

	#endregion


	#region Utils


	[ContextMenu("Update settings")]
	public void UpdateSettings()
	{
	}


	[ContextMenu("Set FacebookSettings")]
	public void SetFacebookSettings()
	{
	}


	/// <summary>
	/// Clear all data from player prefs
	/// </summary>
	[ContextMenu("Clear Prefs")]
	public void ClearPrefs()
	{
		// Deletes every key, including the log-toggle overrides, so those properties fall back to
		// their serialized values.
		PlayerPrefs.DeleteAll();
	}
	#endregion

	#endregion


	public int GetBuildNumber()
	{
		// Parses the Android version code whatever the platform; null yields 0 and non-numeric
		// text throws FormatException.
		return Convert.ToInt32(AndroidVersionCode);
	}


	public bool IsProductionBuild()
	{
		return _environment == EEnvironment.Production;
	}
}
