using UnityEngine;

/// <summary>
/// The device's notification system. Without a device there is nothing to register with or to
/// cancel, and a scheduled notification is only logged.
/// </summary>
public class AndroidNotificationSystem : INotificationSystem
{
    public void RegisterForNotifications()
    {
    }

    public void CancelAllLocalNotifications()
    {
    }

    public void ScheduleLocalNotification(LocalNotification localNotification, string largeIcon)
    {
        Debug.LogFormat("[AndroidNotificationSystem] {0} at {1} ({2}): {3}", localNotification.notificationTitle, localNotification.scheduledTime, largeIcon, localNotification.notificationText);
    }
}
