/*
 * Keeps reusable copies of a disabled template component under the template's parent, and moves
 * each copy between a pooled list and a spawned list. The constructor disables the template and
 * can pre-create copies. Spawn takes a pooled copy, creating one first when none is left. Release
 * disables the copy, re-parents it and restores the template's local transform before returning it
 * to the pool.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Collections.ObjectModel;

public class MonoPool<T> where T : Component
{
    readonly T _template;
    readonly Transform _root;
    readonly List<T> _pooledObjects = new List<T>();
    readonly List<T> _spawnedObjects = new List<T>();

    public MonoPool(T template, int prewarmCount = 0)
    {
        template.gameObject.SetActive(false);
        _template = template;
        _root = template.transform.parent;

        for (int i = 0; i < prewarmCount; i++)
            WarmPool();
    }

    public ReadOnlyCollection<T> SpawnedObjects
    {
        get { return _spawnedObjects.AsReadOnly(); }
    }

    public T WarmPool()
    {
        var obj = Object.Instantiate(_template, _root);
        _pooledObjects.Add(obj);
        obj.gameObject.SetActive(false);
        
        return obj;
    }

    public T Spawn()
    {
        // Takes from the end of the list. An empty pool gives null, so one copy is created and the
        // call recurses once to take it.
        var obj = _pooledObjects.LastOrDefault();
        if (obj == null)
        {
            WarmPool();
            return Spawn();
        }
        obj.gameObject.SetActive(true);
        _pooledObjects.Remove(obj);
        _spawnedObjects.Add(obj);

        return obj;
    }

    public List<T> Spawn(int count)
    {
        var list = new List<T>();
        for (int i = 0; i < count; i++)
        {
            list.Add(Spawn());
        }
        return list;
    }

    public void Release(T obj)
    {
        obj.gameObject.SetActive(false);
        obj.transform.SetParent(_root);
        obj.transform.localPosition = _template.transform.localPosition;
        obj.transform.localRotation = _template.transform.localRotation;
        obj.transform.localScale = _template.transform.localScale;

        _spawnedObjects.Remove(obj);
        _pooledObjects.Add(obj);
    }

    public void ReleaseAll()
    {
        // Release removes each object from the spawned list, so the loop ends once that list is
        // empty.
        while (_spawnedObjects.Count > 0)
            Release(_spawnedObjects.First());
    }
}
