using UnityEngine;

/// <summary>
/// Base of the game's scene singletons. Instance returns the live component: the one already
/// registered, else one found in the scene, else a new GameObject named after the type that
/// carries it. Init runs once per instance, from Awake or from the first Instance access,
/// whichever comes first. A second component of the same type destroys its own GameObject.
/// </summary>
public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
    protected static T _instance;

    private bool _initialized;

    public static bool HasInstance
    {
        get { return _instance != null; }
    }

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                T found = FindObjectOfType<T>();
                if (found != null)
                    Register(found);
                else
                    CreateInstance();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Returns the existing instance if there is one. Otherwise the prefab (or an empty GameObject
    /// when it is null) is instantiated and its T component, added when missing, becomes the
    /// instance. dontDestroyOnLoad keeps the new object across scene loads.
    /// </summary>
    public static T CreateInstance(bool dontDestroyOnLoad = false, GameObject prefab = null)
    {
        if (_instance != null)
            return _instance;

        GameObject go = prefab != null ? Instantiate(prefab) : new GameObject(typeof(T).Name);
        if (dontDestroyOnLoad)
            DontDestroyOnLoad(go);
        T component = go.GetComponent<T>();
        if (component == null)
            component = go.AddComponent<T>();
        // Awake has normally registered it already; an inactive prefab or a subclass that hides
        // Awake leaves it to this call.
        if (_instance == null)
            Register(component);
        return _instance;
    }

    private static void Register(T component)
    {
        _instance = component;
        component.InitOnce();
    }

    private void InitOnce()
    {
        if (_initialized)
            return;
        _initialized = true;
        Init();
    }

    protected virtual void Awake()
    {
        if (_instance == null)
        {
            Register((T)this);
        }
        else if (_instance != this)
        {
            Debug.LogWarning("[MonoSingleton] second " + typeof(T).Name + " destroyed");
            Destroy(gameObject);
        }
        else
        {
            InitOnce();
        }
    }

    protected virtual void Init()
    {
    }

    protected virtual void OnDestroy()
    {
        if (_instance == this)
            _instance = null;
    }
}
