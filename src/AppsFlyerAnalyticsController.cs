/*
 * Sends install-attribution and milestone events through the AppsFlyer SDK, unless the general
 * settings disable this analytics. Start sets up the SDK with the release or test Android app id,
 * subscribes to game events and sends app_open. OnDestroy removes the same four handlers. Each
 * Track method checks the disabled flag again. Most of them send an event only when a counter
 * exactly equals one of the threshold arrays, so a milestone is sent for a matching value and not
 * on every call. GameController_OnGameReady works out a retention day from the local save
 * timestamps.
 */
using System;
using System.Collections.Generic;


using RanchoBlastAnalytics;

using UnityEngine;

public class AppsFlyerAnalyticsController : MonoSingleton<AppsFlyerAnalyticsController>
{
    /// <summary>
    /// Assigned only at the end of Start, so it stays null when Start returns early because
    /// analytics is disabled.
    /// </summary>
    public string AppId { get; private set; }
    /// <summary>
    /// Read from the general settings on every access, so each log check sees the current setting.
    /// </summary>
    public bool LogsEnabled { get { return ResourceManager.GetGeneralSettings().AppsFlyerLogsEnabled; } }

    const string IOS_APP_ID = "YOUR_IOS_APP_ID";
    const string IOS_TEST_APP_ID = "YOUR_IOS_TEST_APP_ID";

    const string ANDROID_APP_ID = "com.dorbero.ranchoblast";
    const string ANDROID_TEST_APP_ID = "com.dorbero.ranchoblast.testbuild";

    const string APPSFLYER_DEV_KEY = "YOUR_APPSFLYER_DEV_KEY";

    const string DEV_KEY = "YOUR_APPSFLYER_DEV_KEY";

    /// <summary>
    /// Exact-match thresholds: reaching level 50 sends reached_level_50, while level 51 sends
    /// nothing.
    /// </summary>
    int[] _trackReachLevels = new int[] { 50, 200 };
    /// <summary>
    /// Compared with the deposit count passed in with the purchase: 0 gives 1_st_deposit and 1
    /// gives 2_nd_deposit.
    /// </summary>
    int[] _trackDepositsCount = new int[] { 0, 1 };
    /// <summary>
    /// Compared with the saved total of completed rewarded ads, read after each reward completes.
    /// </summary>
    int[] _trackRewardedVideoTimes = new int[] { 10, 70, 300 };
    /// <summary>
    /// Compared with whole days elapsed since the save data was created.
    /// </summary>
    int[] _trackRetentionDays = new int[] { 7, 30 };

    protected override void Init()
    {

    }

    void Start()
    {
        // When disabled, the SDK is not set up and no handlers are subscribed. OnDestroy checks
        // the same flag, so while the flag is unchanged it unsubscribes only what Start
        // subscribed.
        if (ResourceManager.GetGeneralSettings().IsAppsFlyerAnalyticsDisabled)
            return;

        string appId = string.Empty;

        AppsFlyer.setAppsFlyerKey(APPSFLYER_DEV_KEY);
        AppsFlyer.setIsDebug(LogsEnabled);

        // The test flag selects the test-build app id; otherwise the release id is used.
        appId = !ResourceManager.GetGeneralSettings().IsAppsFlyerTestEnabled ? ANDROID_APP_ID : ANDROID_TEST_APP_ID;
        AppsFlyer.setAppID(appId);
        AppsFlyer.init(APPSFLYER_DEV_KEY);

        Match3Engine.SessionAssistant.OnLevelWasStartedFirstTime += TrackLevelRichedEvent;
        Match3Engine.SessionAssistant.TutorWasCompleted += TrackCompleteFUE;
        AdvertisementManager.OnRewardCompleteEvent += TrackRewardedVideoEvent;
        GameController.OnGameReady += GameController_OnGameReady;

        // app idle event without action. Just app launch.
        string eventName = "app_open";
        var eventParams = new Dictionary<string, string>();
        // Simple events here carry af_success=true as their only parameter.
        eventParams.Add("af_success", "true");
        AppsFlyer.trackRichEvent(eventName, eventParams);

        if (LogsEnabled)
        {
            Debug.LogFormat("### [AppsFlyer.Start] track app_open event. AppID: {0}", appId);
        }

        // Set only after the SDK is set up and app_open has been sent.
        AppId = appId;
    }

    private void GameController_OnGameReady()
    {
        try
        {
            SaveUserData localSaves = GlobalStorageController.Instance.LocalStorage.GetLocalSaves(false);
            if (localSaves != null)
            {
                // Both values are seconds measured from the save's CreateTime: time elapsed until
                // now, and time elapsed until the last save.
                int totalLifeTimeInSeconds = DateTimeUtils.GetCurrentTime() - localSaves.progressData.CreateTime;
                int lastSaveTimeInSeconds = localSaves.progressData.SaveTime - localSaves.progressData.CreateTime;

                // Integer division by 86400 gives whole days. The event is attempted only when
                // today's day index differs from the last save's. Example: last save at day 6 and
                // now day 7 calls TrackRetentionDayEvent(7). If the last save was already on day
                // 7, nothing is sent. If the last save was on day 5 and now is day 8, 8 is passed,
                // and it matches no threshold.
                if (totalLifeTimeInSeconds / 86400 != lastSaveTimeInSeconds / 86400)
                {
                    TrackRetentionDayEvent(totalLifeTimeInSeconds / 86400);
                }

            }

        }
        catch (System.Exception e)
        {
            // Any failure while reading the saves is logged and swallowed, so the game-ready flow
            // continues.
            Debug.LogException(e);
        }
    }

    protected override void OnDestroy()
    {
        // The base cleanup runs first, even when analytics is disabled.
        base.OnDestroy();

        if (ResourceManager.GetGeneralSettings().IsAppsFlyerAnalyticsDisabled)
            return;

        Match3Engine.SessionAssistant.OnLevelWasStartedFirstTime -= TrackLevelRichedEvent;
        Match3Engine.SessionAssistant.TutorWasCompleted -= TrackCompleteFUE;
        AdvertisementManager.OnRewardCompleteEvent -= TrackRewardedVideoEvent;
        GameController.OnGameReady -= GameController_OnGameReady;
    }

    public void TrackGameUserId(string id)
    {
        if (ResourceManager.GetGeneralSettings().IsAppsFlyerAnalyticsDisabled)
            return;

        // ID of user should looks like that '10000257-3458-12345'
        AppsFlyer.setCustomerUserID(id);
    }

    public void TrackSecondSessionOnInstallDay()
    {
        if (ResourceManager.GetGeneralSettings().IsAppsFlyerAnalyticsDisabled)
            return;

        // app 2nd session event without puchase / ad after app install.
        if (LogsEnabled)
            Debug.Log("AppsFlyer.trackRichEvent: 2_sessions_on_install_day");
        // No threshold check here: every call sends the event, so the caller decides when it
        // applies.
        string eventName = "2_sessions_on_install_day";
        var eventParams = new Dictionary<string, string>();
        eventParams.Add("af_success", "true");
        AppsFlyer.trackRichEvent(eventName, eventParams);
    }

    public void TrackCompleteFUE(int levelNum)
    {
        if (ResourceManager.GetGeneralSettings().IsAppsFlyerAnalyticsDisabled)
            return;

        // Only a completion reported with level 14 sends complete_tutorial; every other value is
        // ignored.
        if (levelNum == 14)
        {
            string eventName = "complete_tutorial";
            var eventParams = new Dictionary<string, string>();
            eventParams.Add("af_success", "true");
            AppsFlyer.trackRichEvent(eventName, eventParams);
            if (LogsEnabled)
                Debug.Log("AppsFlyer.trackRichEvent: complete_tutorial");
        }
    }

    public void TrackPurchaseEvent(IAPProduct product, string price, string currency, string paymentId, int totalDepositsCount)
    {
        if (ResourceManager.GetGeneralSettings().IsAppsFlyerAnalyticsDisabled)
            return;

        // in app purchase event / (revenue event)
        if (Array.Exists<int>(_trackDepositsCount, element => element == totalDepositsCount))
        {
            // Deposit counts of 2 or more use the pattern count+1, so 4 would give 5_th_deposit.
            // With the current array only 0 and 1 get here.
            string eventDepName = totalDepositsCount == 0 ? "1_st_deposit" : totalDepositsCount == 1 ? "2_nd_deposit" : string.Format("{0}_th_deposit", totalDepositsCount + 1);
            if (LogsEnabled)
                Debug.Log("AppsFlyer.trackRichEvent: " + eventDepName);

            string eventDepName2 = eventDepName;
            Dictionary<string, string> tempDepParam = new Dictionary<string, string>();
            tempDepParam.Add("af_success", "true");
            AppsFlyer.trackRichEvent(eventDepName2, tempDepParam);
        }

        if (LogsEnabled)
            Debug.Log("AppsFlyer.trackRichEvent: Purchase");

        // af_purchase is sent for every purchase, whether or not a deposit milestone event was
        // sent above.
        string eventPurchName = "af_purchase";
        var eventPurchParams = new Dictionary<string, string>();
        eventPurchParams.Add("af_content_id", product.Key);
        eventPurchParams.Add("af_content_type", "default");
        // In test mode the revenue is reported as "0"; otherwise the price string is sent
        // unchanged.
        eventPurchParams.Add("af_revenue", !RanchoBlastAnalyticsController.isTestMode ? price : "0");
        eventPurchParams.Add("af_currency", currency);
        eventPurchParams.Add("af_order_id", paymentId);
        // The quantity is the product's total coin value, not a count of items bought.
        eventPurchParams.Add("af_quantity", product.GetTotalCoinsValue().ToString());
        AppsFlyer.trackRichEvent(eventPurchName, eventPurchParams);
    }

    public void TrackLevelRichedEvent(int levelNum)
    {
        if (ResourceManager.GetGeneralSettings().IsAppsFlyerAnalyticsDisabled)
            return;

        // reached a Key level in game(in a row)
        if (Array.Exists<int>(_trackReachLevels, element => element == levelNum))
        {
            // Example: level 200 gives reached_level_200.
            string eventName = string.Format("reached_level_{0}", levelNum);
            if (LogsEnabled)
                Debug.Log("AppsFlyer.trackRichEvent: " + eventName);

            string eventName2 = eventName;
            var eventParams = new Dictionary<string, string>();
            eventParams.Add("af_success", "true");
            AppsFlyer.trackRichEvent(eventName2, eventParams);
        }
    }

    public void TrackRewardedVideoEvent()
    {
        if (ResourceManager.GetGeneralSettings().IsAppsFlyerAnalyticsDisabled)
            return;

        // Rewarded Video event
        int amount = MonoSingleton<Assets.Scripts.Core.StorageController>.Instance.SavesData.adsData.totalRewardedAmount;
        // Example: the 70th completed reward gives rewarded_video_70_imp. Counts between
        // thresholds send nothing.
        if (Array.Exists<int>(_trackRewardedVideoTimes, element => element == amount))
        {
            string eventName = string.Format("rewarded_video_{0}_imp", amount);
            if (LogsEnabled)
                Debug.Log("AppsFlyer.trackRichEvent: " + eventName);

            string eventName2 = eventName;
            var eventParams = new Dictionary<string, string>();
            eventParams.Add("af_success", "true");
            AppsFlyer.trackRichEvent(eventName2, eventParams);
        }
    }

    public void TrackRetentionDayEvent(int day)
    {
        if (ResourceManager.GetGeneralSettings().IsAppsFlyerAnalyticsDisabled)
            return;

        if (Array.Exists<int>(_trackRetentionDays, element => element == day))
        {
            // Example: day 30 gives day_30_retention.
            string eventName = string.Format("day_{0}_retention", day);
            if (LogsEnabled)
                Debug.Log("AppsFlyer.trackRichEvent: " + eventName);

            string eventName2 = eventName;
            var eventParams = new Dictionary<string, string>();
            eventParams.Add("af_success", "true");
            AppsFlyer.trackRichEvent(eventName2, eventParams);
        }
    }
}
