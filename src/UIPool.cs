using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reuses interface elements cloned from a template: a returned element is reset, hidden and kept
/// under the pool container until it is taken again.
/// </summary>
public class UIPool<T> where T : MonoBehaviour, IPoolableObject
{
    private readonly T _template;
    private readonly Transform _root;
    private readonly Transform _poolContainer;
    private readonly Stack<T> _free = new Stack<T>();
    private readonly List<T> _used = new List<T>();

    public UIPool(T template, Transform root, int initialSize, GameObject poolContainer)
    {
        _template = template;
        _root = root;
        // Without a container, hidden elements stay under the root.
        _poolContainer = poolContainer != null ? poolContainer.transform : root;
        for (int i = 0; i < initialSize; i++)
        {
            var element = Create();
            element.gameObject.SetActive(false);
            _free.Push(element);
        }
    }

    public T Get(bool active)
    {
        var element = _free.Count > 0 ? _free.Pop() : Create();
        element.transform.SetParent(_root, false);
        element.transform.SetAsLastSibling();
        element.gameObject.SetActive(active);
        _used.Add(element);
        return element;
    }

    public void Destroy(T element)
    {
        if (!_used.Remove(element))
            return;
        element.Reset();
        element.gameObject.SetActive(false);
        element.transform.SetParent(_poolContainer, false);
        _free.Push(element);
    }

    public void DestroyAll()
    {
        foreach (var element in _used.ToArray())
            Destroy(element);
    }

    private T Create()
    {
        var element = Object.Instantiate(_template, _poolContainer, false);
        element.InitPool();
        return element;
    }
}
