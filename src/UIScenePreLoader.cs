/*
 * Registers windows with the main UI controller when the scene wakes, and removes them when it is
 * destroyed. Instances already in the list are added first. Each prefab whose nameId the
 * controller lacks is then loaded and its window appended to the same list. Raycasters are
 * initialised last.
 */
using UnityEngine;

public class UIScenePreloader : MonoBehaviour
{
    public UIBaseWindow[] preloadPrefabs;
    public System.Collections.Generic.List<UIBaseWindow> preloadInstances;
    public bool DontUnloadOnDestroy = false;
    private void Awake()
    {
        for (int i = 0; i < preloadInstances.Count; i++)
        {
            if (preloadInstances[i] == null)
                continue;
            UIMainController.Instance.AddWindow(preloadInstances[i]);
        }

        for (int i = 0; i < preloadPrefabs.Length; i++)
        {
            if (preloadPrefabs[i] != null && !UIMainController.Instance.HasWindow(preloadPrefabs[i].nameId))
            {
                var window = UIMainController.Instance.LoadWindowByPrefab(preloadPrefabs[i], true);
                preloadInstances.Add(window);
            }
        }

        UIMainController.Instance.InitRaycasters();
    }

    private void OnDestroy()
    {
        if (DontUnloadOnDestroy)
            return;
        // Removal needs a live controller singleton.
        if (MonoSingleton<UIMainController>.HasInstance)
        {
            for (int i = 0; i < preloadInstances.Count; i++)
            {
                UIMainController.Instance.RemoveWindow(preloadInstances[i]);
            }
        }
        
    }
}
