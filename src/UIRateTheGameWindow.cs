using GS.Models;
using RanchoBlastAnalytics;
using UnityEngine;

/// <summary>
/// Asks the player to rate the game; where and why it was opened go with its analytics.
/// </summary>
public class UIRateTheGameWindow : UIBaseWindow
{
    public string AnalyticsSource { get; private set; }

    public string AnalyticsTrigger { get; private set; }

    public void SetAnalyticsParameters(string source, string trigger)
    {
        AnalyticsSource = source;
        AnalyticsTrigger = trigger;
    }

    /// <summary>
    /// Opens the game's page in the platform's store, tracks the rating and closes.
    /// </summary>
    public void OnRateButtonClick()
    {
        switch (ConstantsNetwork.GetPlatform())
        {
            case Platform.IOS:
                Application.OpenURL(Constants.LINK_RATE_US_APP_STORE);
                break;
            case Platform.WebGL:
                Application.OpenURL(Constants.LINK_RATE_US_FACEBOOK);
                break;
            default:
                Application.OpenURL(Constants.LINK_RATE_US_GOOGLE_PLAY);
                break;
        }

        if (RanchoBlastAnalyticsController.HasInstance)
            RanchoBlastAnalyticsController.Instance.TrackRateApp(AnalyticsSource, AnalyticsTrigger);
        if (AnalyticsController.HasInstance)
            AnalyticsController.Instance.TrackOnUserRateApp(AnalyticsSource == "settings");

        CloseWindow();
    }
}
