/*
 * Notification backend contract: register, cancel all local notifications, or schedule one with a
 * large icon.
 */
using UnityEngine;

public interface INotificationSystem
{
	void RegisterForNotifications();

	void CancelAllLocalNotifications();

	void ScheduleLocalNotification(LocalNotification localNotification, string largeIcon);
}
