/// <summary>
/// A notification to show on the device at scheduledTime (seconds on the DateTimeUtils clock).
/// </summary>
public class LocalNotification
{
    public string notificationTitle;
    public string notificationText;
    public int scheduledTime;
}
