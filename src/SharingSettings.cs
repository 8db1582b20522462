/*
 * A settings asset that maps each sharing type to its share text and image path, for lookup by
 * type.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Settings/Sharing/SharingSettings")]
public class SharingSettings : ScriptableObject
{
    public string fueName = "sharing_fue";
    public List<SharingItem> items = new List<SharingItem>();

    public SharingItem GetItem(SharingManager.SharingType type)
    {
        // Returns the first item with a matching type, or null if there is none; items added later
        // with the same type are never returned.
        SharingItem foundItem = items.Find(x => x.type == type);
        return foundItem;
    }
}

[System.Serializable]
public class SharingItem
{
    public SharingManager.SharingType type;
    public string title;
    public string subject;
    public string body;
    public string imagePath;
}
