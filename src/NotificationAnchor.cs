/// <summary>
/// Five screen anchor positions for placing notifications.
/// </summary>
public enum NotificationAnchor
{
	LeftBottom,
	LeftMiddle,
	RightBottom,
	RightMiddle,
	CenterTop
}
