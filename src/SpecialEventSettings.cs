using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Every special event the game knows, by id; the server's list says which of them run and when.
/// </summary>
[CreateAssetMenu(fileName = "SpecialEventSettings", menuName = "SpecialEvent/SpecialEventSettings")]
public class SpecialEventSettings : ScriptableObject
{
    public List<EventItem> items = new List<EventItem>();

    /// <summary>
    /// Hands out a copy of the configured item, so the running event's state never touches the
    /// settings asset and a fresh controller starts from the configured values.
    /// </summary>
    public bool TryGetItem(string id, out EventItem item)
    {
        EventItem source = items.Find(x => x != null && x.id == id);
        item = source != null ? source.Clone() as EventItem : null;
        return item != null;
    }
}
