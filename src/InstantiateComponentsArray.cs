using System;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Prefabs a building skin puts into the scene as it appears: each entry, when triggered,
/// instantiates its prefab under its parent (this object when none is set).
/// </summary>
public class InstantiateComponentsArray : MonoBehaviour
{
    [Serializable]
    public class InstantiateComponent
    {
        public GameObject prefab;
        public Transform parent;

        public void InstantiateTrigger()
        {
            if (prefab != null)
                Object.Instantiate(prefab, parent);
        }
    }

    public InstantiateComponent[] objects = new InstantiateComponent[0];

    void Awake()
    {
        foreach (var item in objects)
            if (item.parent == null)
                item.parent = transform;
    }
}
