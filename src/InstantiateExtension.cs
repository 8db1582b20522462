using UnityEngine;

/// <summary>
/// Instantiates a prefab or template as a child of a parent, placed first or last among its
/// siblings and switched on or off. Called on the object that asks for the copy.
/// </summary>
public static class InstantiateExtension
{
    /// <summary>
    /// Without a parent the copy goes beside the template, under the template's own parent.
    /// </summary>
    public static T InstantiateClone<T>(this Object owner, T prefab, Transform parent = null, Sibling sibling = Sibling.SetAsLastSibling, bool active = true) where T : Object
    {
        if (prefab == null)
            return null;
        GameObject source = prefab as GameObject ?? (prefab is Component ? ((Component)(Object)prefab).gameObject : null);
        if (parent == null && source != null)
            parent = source.transform.parent;
        T clone = parent != null ? Object.Instantiate(prefab, parent, false) : Object.Instantiate(prefab);
        GameObject go = clone as GameObject ?? (clone is Component ? ((Component)(Object)clone).gameObject : null);
        if (go != null)
        {
            if (sibling == Sibling.SetAsFirstSibling)
                go.transform.SetAsFirstSibling();
            else
                go.transform.SetAsLastSibling();
            go.SetActive(active);
        }
        return clone;
    }

    public static T InstantiateClone<T>(this Object owner, T prefab, Sibling sibling, bool active = true) where T : Object
    {
        return InstantiateClone(owner, prefab, null, sibling, active);
    }
}
