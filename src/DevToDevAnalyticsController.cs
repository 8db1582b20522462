using System.Collections.Generic;
using Assets.Scripts.Utilities;
using DevToDev;
using RanchoBlastAnalytics;
using UnityEngine;

//=========================================================================================//
public class DevToDevAnalyticsController : MonoBehaviour, IAnalyticsController {
    //=========================================================================================//

    const string IosAppId = "YOUR_DEVTODEV_IOS_APP_ID";
    const string IosAppSecret = "YOUR_DEVTODEV_IOS_APP_SECRET";

    const string AndroidAppId = "YOUR_DEVTODEV_ANDROID_APP_ID";
    const string AndroidAppSecret = "YOUR_DEVTODEV_ANDROID_APP_SECRET";

    public bool LogsEnabled {
        get {
            return ResourceManager.GetGeneralSettings().DevtodevLogsEnabled;
        }
    }

    public static string ActualId { get; private set; }

    //=========================================================================================//

    /// <summary> Init DevToDev Analytics SDK
    public void Init() {
        // Every entry point checks this settings flag first, so disabling DevToDev in settings
        // turns all calls into no-ops, including the static ones.
        if (ResourceManager.GetGeneralSettings().IsD2DAnalyticsDisabled) {
            return;
        }

        // Initialize Analytics SDK with your AppID and Secret Key:
        Analytics.Initialize(AndroidAppId, AndroidAppSecret);
        // Only the Android credentials are passed to the SDK on every platform; ActualId records
        // which app id was used.
        ActualId = AndroidAppId;

        //Set log status
        bool devtodevLogStatus = LogsEnabled;
        Analytics.SetActiveLog(devtodevLogStatus);
    }


    /// <summary> Track custom event for DevToDev Analytics.
    public void TrackCustomEvent(string eventName, Dictionary<string, object> parameters) {
        if (ResourceManager.GetGeneralSettings().IsD2DAnalyticsDisabled) {
            return;
        }
        // Create a custom event
        Analytics.CustomEvent(eventName, parameters.ToDev2DevParams());
        // The event is sent to the SDK whether or not logging is on; the log line is only a local
        // echo of it.
        if (LogsEnabled) {
            LogEvent(eventName, parameters);
        }
    }

    /// <summary> Sets the user id for DevToDev Analytics.</summary>
    public void TrackGameUserId(string id) {
        if (ResourceManager.GetGeneralSettings().IsD2DAnalyticsDisabled) {
            return;
        }

        Analytics.UserId = id;
    }

    /// <summary>
    /// Deliberately empty; deep-link invites are not reported to DevToDev.
    /// </summary>
    public void InviteReceived(string deepLink) {

    }

    //=========================================================================================//
    // STATIC
    //=========================================================================================//    

    #region Methods

    /// <summary>
    /// Set actual user level
    /// </summary>
    /// <param name="level">Level</param>
    public static void CurrentLevel(int level) {
        if (ResourceManager.GetGeneralSettings().IsD2DAnalyticsDisabled) {
            return;
        }

        Analytics.CurrentLevel(level);
    }

    /// <summary>
    /// Log level up event
    /// </summary>
    /// <param name="level">New user level</param>
    public static void LevelUp(int level) {
        if (ResourceManager.GetGeneralSettings().IsD2DAnalyticsDisabled) {
            return;
        }

        Analytics.LevelUp(level);
    }

    /// <summary>
    /// Log currency accrual event
    /// </summary>
    /// <param name="amount">Currency amount. This parameter assigns how many coins were accrued or spent by a player</param>
    /// <param name="currencyName">Currency name</param>
    /// <param name="accrualType">Currency accrual event type</param>
    public static void CurrencyAccrual(int amount, string currencyName, AccrualType accrualType) {
        if (ResourceManager.GetGeneralSettings().IsD2DAnalyticsDisabled) {
            return;
        }

        Analytics.CurrencyAccrual(amount, currencyName, accrualType);
    }


    /// <summary>
    /// Track social network connect event
    /// </summary>
    /// <param name="network">Social network code</param>
    public static void SocialNetworkConnect(SocialNetwork network) {
        if (ResourceManager.GetGeneralSettings().IsD2DAnalyticsDisabled) {
            return;
        }

        Analytics.SocialNetworkConnect(network);
    }

    /// <summary>
    /// Track post in social network event
    /// </summary>
    /// <param name="network">Social network code</param>
    /// <param name="reason">Post reason</param>
    public static void SocialNetworkPost(SocialNetwork network, string reason) {
        if (ResourceManager.GetGeneralSettings().IsD2DAnalyticsDisabled) {
            return;
        }

        Analytics.SocialNetworkPost(network, reason);
    }

    /// <summary>
    /// Track transaction in real money 
    /// </summary>
    /// <param name="transactionId">Id transaction, internal player wallet code</param>
    /// <param name="inAppPrice">In-App price for one piece in target currency</param>
    /// <param name="inAppName">Name of target currency</param>
    /// <param name="inAppCurrencyISOCode">Currency ISO code in transaction</param>
    public static void RealPayment(string transactionId,
                            float inAppPrice,
                            string inAppName,
                            string inAppCurrencyISOCode) {
        if (ResourceManager.GetGeneralSettings().IsD2DAnalyticsDisabled) {
            return;
        }

        Analytics.RealPayment(transactionId, inAppPrice, inAppName, inAppCurrencyISOCode);
    }

    /// <summary>
    /// Logs to the Unity console only, never to the SDK; it checks both the disabled flag and the
    /// log setting itself because the method is public and static.
    /// </summary>
    public static void LogEvent(string eventName, Dictionary<string, object> parameters) {
        if (ResourceManager.GetGeneralSettings().IsD2DAnalyticsDisabled
            || !ResourceManager.GetGeneralSettings().DevtodevLogsEnabled) {
            return;
        }

        string paramsString = string.Empty;
        // Null values are skipped here, matching ToDev2DevParams, so the log shows the same keys
        // the SDK actually receives.
        foreach (var pair in parameters) {
            if (pair.Value != null) {
                // Each pair ends with "; " and a newline, e.g. "level : 5; " for a key "level"
                // with value 5.
                paramsString += string.Format("{0} : {1}; {2}", pair.Key, pair.Value.ToString(),
                    System.Environment.NewLine);
            }
        }
        Debug.Log(string.Format("DEV_TO_DEV EVENT '{0}' PARAMS: \n {1}", eventName, paramsString));
    }

    #endregion Methods
}
