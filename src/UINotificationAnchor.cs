using UnityEngine;

/// <summary>
/// Place of the event notifications of one anchor: they are created under root, and
/// anchorAnimation, when set, shows and hides them together.
/// </summary>
public class UINotificationAnchor : MonoBehaviour
{
    public NotificationAnchor anchor;
    public Transform root;
    public UIElementBaseAnimation anchorAnimation;
}
