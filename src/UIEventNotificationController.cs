/*
 * Creates one notification per event under the placement whose anchor matches the event's anchor,
 * and keeps it keyed by event id so it can be removed later. Show and hide are passed to each
 * placement's anchor animation.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIEventNotificationController : MonoBehaviour
{
    public List<UINotificationAnchor> placements = new List<UINotificationAnchor>();

    /// <summary>
    /// Keyed by item.id. Dictionary.Add throws if the same id is added twice.
    /// </summary>
    public Dictionary<string, UIEventNotification> notifications = new Dictionary<string, UIEventNotification>();

    public void CreateNotification(SpecialEventItem item)
    {
        var prefab = item.GetNotificationElementPrefab();
        if (prefab == null)
            return;

        // If no placement matches the item's anchor, no notification is created.
        var anchor = placements.Find(x => x.anchor == item.anchor);
        
        if (anchor)
        {
            UIEventNotification notification =
                Instantiate(prefab.gameObject, anchor.root)
                    .GetComponent<UIEventNotification>();

            // The notification's assets are loaded before Init is called.
            AssetReferenceUtils.LoadAssets(notification.gameObject);
            notifications.Add(item.id, notification);

            notification.Init(item);
        }
    }

    public void RemoveNotification(EventItem item)
    {
        // The indexer throws KeyNotFoundException for an id that was never added.
        UIEventNotification notification = notifications[item.id];

        if (notification)
        {
            notifications.Remove(item.id);
            
            Destroy(notification.gameObject);
        }
    }

    public void RemoveAllNotifications()
    {
        // Destroys every notification object, then empties the dictionary in one step, which
        // avoids changing it during enumeration.
        foreach (var notification in notifications)
        {
            Destroy(notification.Value.gameObject);
        }
        
        notifications.Clear();
    }

    public void HideNotifications()
    {
        // Placements without an anchor animation are skipped.
        for (int i = 0; i < placements.Count; i++)
        {
            var anchor = placements[i];

            if (anchor.anchorAnimation)
            {
                anchor.anchorAnimation.HideElement();
            }
        }
    }

    public void ShowNotifications()
    {
        for (int i = 0; i < placements.Count; i++)
        {
            var anchor = placements[i];

            if (anchor.anchorAnimation)
            {
                anchor.anchorAnimation.ShowElement();
            }
        }
    }
}
