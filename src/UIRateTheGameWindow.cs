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
}
