using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The currency items of a panel, by currency id: the items placed under it, and a clone of
/// template for each type of currencyTypes that none of them shows.
/// </summary>
public class UICurrencyController : MonoBehaviour
{
    public UICurrencyItem template;
    public Transform itemsRoot;
    public List<SoftCurrencyType> currencyTypes = new List<SoftCurrencyType>();

    public Dictionary<int, UICurrencyItem> items = new Dictionary<int, UICurrencyItem>();

    /// <summary>
    /// Collects or creates the items; calling it again adds only what is missing. owner is the
    /// window that shows the panel and gets the items' taps, when it asks for them.
    /// </summary>
    public void GenerateCurrency(UIBaseWindow owner = null)
    {
        var root = itemsRoot != null ? itemsRoot : transform;
        foreach (var item in root.GetComponentsInChildren<UICurrencyItem>(true))
        {
            if (item != template && !items.ContainsKey((int)item.type))
                items.Add((int)item.type, item);
        }

        foreach (var type in currencyTypes)
        {
            if (template == null || items.ContainsKey((int)type))
                continue;
            var item = this.InstantiateClone(template, root);
            item.SetType(type);
            items.Add((int)type, item);
        }

        // The items hand their taps on to the owner's currency handler.
        if (owner != null)
        {
            foreach (var item in items.Values)
                item.SetOwner(owner);
        }
    }

    /// <summary>
    /// The item of a currency, or null when the panel has none.
    /// </summary>
    public UICurrencyItem GetCurrencyItem(SoftCurrencyType type)
    {
        UICurrencyItem item;
        return items.TryGetValue((int)type, out item) ? item : null;
    }

    public void UpdateCurrencyItems()
    {
        foreach (var item in items.Values)
            item.SetText(MonoSingleton<GameController>.Instance.GetCurrency(item.type).ToString());
    }
}
