using UnityEngine;

/// <summary>
/// The root of the level scene's own objects (field, camera, HUD), hidden while a window covers
/// the level and shown again after.
/// </summary>
public class LevelSceneObjects : MonoBehaviour
{
    public static LevelSceneObjects Instance { get; private set; }

    public GameObject[] objects = new GameObject[0];

    private void Awake()
    {
        Instance = this;
    }

    private void OnDestroy()
    {
        if (Instance == this)
            Instance = null;
    }

    public void SetAllActive(bool active)
    {
        foreach (var go in objects)
            if (go)
                go.SetActive(active);
    }
}
