using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps one interface element per origin object, keyed by GetKey, created from elementTemplate
/// under elementsRoot.
/// </summary>
public abstract class UIContainer<T, TOrigin> : MonoBehaviour where T : UIObject<TOrigin>
{
    public T elementTemplate;

    public RectTransform elementsRoot;

    private readonly Dictionary<string, T> _items = new Dictionary<string, T>();

    protected abstract string GetKey(TOrigin origin);

    /// <summary>
    /// Creates the element for a new origin; throws if the origin's key is already held.
    /// </summary>
    public T Add(TOrigin origin)
    {
        var key = GetKey(origin);
        if (_items.ContainsKey(key))
            throw new ArgumentException("UIContainer already holds " + key);
        var instance = GetInstance(origin);
        instance.Origin = origin;
        _items.Add(key, instance);
        return instance;
    }

    public void Remove(TOrigin origin)
    {
        T instance;
        var key = GetKey(origin);
        if (_items.TryGetValue(key, out instance))
        {
            _items.Remove(key);
            DestroyInstance(instance);
        }
    }

    public bool Contains(TOrigin origin)
    {
        return _items.ContainsKey(GetKey(origin));
    }

    /// <summary>
    /// The element of an origin, or null when none was added.
    /// </summary>
    public T GetByOrigin(TOrigin origin)
    {
        T instance;
        return _items.TryGetValue(GetKey(origin), out instance) ? instance : null;
    }

    public Dictionary<string, T> GetAllItems()
    {
        return _items;
    }

    public void Foreach(Action<T> action)
    {
        // A copy, so the action may remove elements.
        foreach (var item in new List<T>(_items.Values))
            action(item);
    }

    /// <summary>
    /// Removes every element.
    /// </summary>
    public void Clear()
    {
        DestroyAllInstances();
        _items.Clear();
    }

    protected virtual T GetInstance(TOrigin origin)
    {
        return this.InstantiateClone(elementTemplate, elementsRoot);
    }

    protected virtual void DestroyInstance(T uiObject)
    {
        Destroy(uiObject.gameObject);
    }

    protected virtual void DestroyAllInstances()
    {
        foreach (var item in _items.Values)
            DestroyInstance(item);
    }
}
