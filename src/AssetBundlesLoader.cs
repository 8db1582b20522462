using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Assets.Scripts.Core;
using UnityEngine;
using UnityEngine.Networking;
using Object = UnityEngine.Object;

/// <summary>
/// Loads the game's asset bundles and hands out their assets. Which bundles exist, and their
/// file names and versions, comes from the bundle list that StorageController keeps. A bundle is
/// read from streamingAssets/AssetBundles/{fileName} when the game ships it there
/// (LoadBundlesFromStreamingAssets), else from the copy downloaded earlier into
/// persistentDataPath/AssetBundles, else it is downloaded from GeneralSettings.GetBundlesLoadURL().
/// OnAssetBundleLoad is raised when a bundle has loaded, and also a few seconds after a failed
/// attempt, so that waiting tasks ask again.
/// Assets are addressed by their project path ("Assets/Resources/GameSettings.asset"). The
/// settings bundles mirror Resources: Assets/Resources/{folder}/{name}.{ext} in the bundle is
/// {folder}/{name} in Resources, which is used when the bundle is not loaded or does not hold it
/// (a bundle holds what differs from the build).
/// </summary>
public partial class AssetBundlesLoader : MonoSingleton<AssetBundlesLoader>
{
    private const string SETTINGS_BUNDLE = "settings";
    private const float RETRY_DELAY = 5f;

    private readonly Dictionary<string, AssetBundle> _bundles = new Dictionary<string, AssetBundle>();
    private readonly Dictionary<string, int> _bundleFullVersions = new Dictionary<string, int>();
    private readonly Dictionary<string, float> _progress = new Dictionary<string, float>();
    private readonly HashSet<string> _loading = new HashSet<string>();
    private readonly Dictionary<string, Object> _cache = new Dictionary<string, Object>();

    public event Action<string> OnAssetBundleLoad;

    protected override void Init()
    {
        base.Init();
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Asks the server for the bundle list (StorageController keeps it), then calls back.
    /// </summary>
    public static void GetBundleList(Action callback)
    {
        MonoSingleton<Assets.Scripts.Server.Server>.Instance.GetBundleList(callback);
    }

    /// <summary>
    /// Bundles are off in the editor when GeneralSettings says so, and whenever no bundle is
    /// listed: then every asset comes from Resources.
    /// </summary>
    public bool IsBundlesDisabled()
    {
        if (Application.isEditor && ResourceManager.GetGeneralSettings().DisableAssetBundlesInEditMode)
            return true;
        return !StorageController.HasInstance || StorageController.Instance.BundlesList.Count == 0;
    }

    public BundleParams GetServerBundleParams(string bundleName)
    {
        BundleParams bundle;
        if (StorageController.HasInstance && StorageController.Instance.BundlesList.TryGetValue(bundleName, out bundle))
            return bundle;
        return new BundleParams { name = bundleName, fileName = bundleName };
    }

    public bool IsAssetBundleLoaded(string bundleName)
    {
        return bundleName != null && _bundles.ContainsKey(bundleName);
    }

    /// <summary>
    /// fullVersion: the listed full version the loaded bundle had when it was loaded.
    /// </summary>
    public bool IsAssetBundleLoaded(string bundleName, out int fullVersion)
    {
        fullVersion = 0;
        if (!IsAssetBundleLoaded(bundleName))
            return false;
        fullVersion = _bundleFullVersions[bundleName];
        return true;
    }

    public bool IsBundleFullVersionEqual(string bundleName, int fullVersion)
    {
        return GetServerBundleParams(bundleName).fullVersion == fullVersion;
    }

    /// <summary>
    /// True when the bundle can be loaded without downloading.
    /// </summary>
    public bool IsBundleCached(string bundleName)
    {
        return IsAssetBundleLoaded(bundleName) || GetLocalPath(GetServerBundleParams(bundleName)) != null;
    }

    /// <summary>
    /// 0 to 1; 1 once loaded.
    /// </summary>
    public float GetBundleLoadingProgress(string bundleName)
    {
        if (IsAssetBundleLoaded(bundleName))
            return 1f;
        float progress;
        return _progress.TryGetValue(bundleName, out progress) ? progress : 0f;
    }

    /// <summary>
    /// Starts loading the bundle unless it is loaded or loading. loadToMemory false only makes sure
    /// the bundle is on the device (downloads it) without loading it.
    /// </summary>
    public void LoadAssetBundle(string bundleName, bool loadToMemory = true)
    {
        if (IsAssetBundleLoaded(bundleName) || _loading.Contains(bundleName))
            return;
        _loading.Add(bundleName);
        StartCoroutine(LoadRoutine(bundleName, loadToMemory));
    }

    /// <summary>
    /// unloadAllLoadedObjects also destroys the assets taken from the bundle; resetProgress makes
    /// the bundle's loading progress start again from 0.
    /// </summary>
    public void UnloadAssetBundle(string bundleName, bool unloadAllLoadedObjects, bool resetProgress = false)
    {
        AssetBundle bundle;
        if (_bundles.TryGetValue(bundleName, out bundle))
        {
            _bundles.Remove(bundleName);
            _bundleFullVersions.Remove(bundleName);
            if (bundle != null)
                bundle.Unload(unloadAllLoadedObjects);
        }
        string prefix = bundleName + ":";
        foreach (string key in new List<string>(_cache.Keys))
        {
            if (key.StartsWith(prefix, StringComparison.Ordinal))
                _cache.Remove(key);
        }
        if (resetProgress)
            _progress.Remove(bundleName);
    }

    /// <summary>
    /// The asset at assetPath in the bundle. When the bundle is not loaded or does not hold it, an
    /// asset under a Resources folder is read from Resources. useCache keeps the result for the next
    /// call.
    /// </summary>
    public T GetBundleAsset<T>(string bundleName, string assetPath, bool useCache = false) where T : Object
    {
        if (string.IsNullOrEmpty(assetPath))
            return null;
        string key = bundleName + ":" + assetPath + ":" + typeof(T).Name;
        Object cached;
        if (useCache && _cache.TryGetValue(key, out cached) && cached != null)
            return cached as T;

        T asset = null;
        AssetBundle bundle;
        if (bundleName != null && _bundles.TryGetValue(bundleName, out bundle) && bundle != null)
            asset = bundle.LoadAsset<T>(assetPath);
        if (asset == null)
        {
            string resourcesPath = ToResourcesPath(assetPath);
            if (resourcesPath != null)
                asset = Resources.Load<T>(resourcesPath);
        }

        if (asset == null)
            DebugHelper.LogWarning(string.Format("No asset {0} in bundle {1}", assetPath, bundleName), DebugLogType.Important);
        else if (useCache)
            _cache[key] = asset;
        return asset;
    }

    /// <summary>
    /// The asset of that file name (without folder or extension) in the bundle.
    /// </summary>
    public T GetBundleAssetByName<T>(string bundleName, string assetName, bool useCache = false) where T : Object
    {
        AssetBundle bundle;
        if (bundleName == null || !_bundles.TryGetValue(bundleName, out bundle) || bundle == null)
            return null;
        string key = bundleName + ":" + assetName + ":" + typeof(T).Name;
        Object cached;
        if (useCache && _cache.TryGetValue(key, out cached) && cached != null)
            return cached as T;
        T asset = bundle.LoadAsset<T>(assetName);
        if (asset != null && useCache)
            _cache[key] = asset;
        return asset;
    }

    /// <summary>
    /// The asset and the assets inside it (the sprites of an atlas, for example).
    /// </summary>
    public T[] GetBundleAssetWithSubAssets<T>(string bundleName, string assetPath) where T : Object
    {
        AssetBundle bundle;
        if (bundleName == null || !_bundles.TryGetValue(bundleName, out bundle) || bundle == null)
            return null;
        return bundle.LoadAssetWithSubAssets<T>(assetPath);
    }

    /// <summary>
    /// Assets/Resources/{folder}/{name}.{extension} of the bundle when it is loaded, else
    /// {folder}/{name} from Resources.
    /// </summary>
    public T GetResourceAsset<T>(string bundleName, string folder, string name, string extension = "png", bool useCache = false) where T : Object
    {
        string path = string.IsNullOrEmpty(folder) ? name : folder + "/" + name;
        if (IsAssetBundleLoaded(bundleName))
            return GetBundleAsset<T>(bundleName, "Assets/Resources/" + path + "." + extension, useCache);
        return ResourceManager.GetResource<T>(path);
    }

    public T GetSettingsAsset<T>(string bundleName, string folder, string name, string extension) where T : Object
    {
        return GetResourceAsset<T>(bundleName, folder, name, extension, true);
    }

    public TextAsset GetSettingsXMLAsset(string folder, string name)
    {
        return GetSettingsAsset<TextAsset>(SETTINGS_BUNDLE, folder, name, "xml");
    }

    /// <summary>
    /// Level files: Assets/SettingsBundles/Levels/{name}.xml in the settings bundle, else
    /// Levels/{name} in Resources.
    /// </summary>
    public TextAsset GetLevelSettingsXMLAsset(string name)
    {
        if (IsAssetBundleLoaded(SETTINGS_BUNDLE))
            return GetBundleAsset<TextAsset>(SETTINGS_BUNDLE, "Assets/SettingsBundles/Levels/" + name + ".xml", true);
        return ResourceManager.GetResource<TextAsset>("Levels/" + name);
    }

    /// <summary>
    /// A cutscene or idle asset (a QuestObject or an IdleObject).
    /// </summary>
    public IStagesContainer GetActionAsset(string folder, string name)
    {
        return GetSettingsAsset<ScriptableObject>(SETTINGS_BUNDLE, folder, name, "asset") as IStagesContainer;
    }

    public TextAsset GetAdditionalProductsData(string folder, string name)
    {
        return GetSettingsAsset<TextAsset>(SETTINGS_BUNDLE, folder, name, "txt");
    }

    public AudioClip GetSoundByAudioData(AudioData audioData)
    {
        if (audioData == null)
            return null;
        return GetBundleAsset<AudioClip>(audioData.bundleName, audioData.assetPath, true);
    }

    private IEnumerator LoadRoutine(string bundleName, bool loadToMemory)
    {
        BundleParams bundleParams = GetServerBundleParams(bundleName);
        _progress[bundleName] = 0f;
        string path = GetLocalPath(bundleParams);
        if (path == null)
        {
            string cachePath = GetCachePath(bundleParams);
            string url = ResourceManager.GetGeneralSettings().GetBundlesLoadURL() + "/" + bundleParams.bundleURL;
            using (UnityWebRequest request = UnityWebRequest.Get(url))
            {
                UnityWebRequestAsyncOperation operation = request.SendWebRequest();
                while (!operation.isDone)
                {
                    _progress[bundleName] = request.downloadProgress * 0.9f;
                    yield return null;
                }
                if (request.result != UnityWebRequest.Result.Success)
                {
                    Debug.LogWarningFormat("[AssetBundlesLoader] download of {0} failed: {1}", bundleName, request.error);
                    yield return Fail(bundleName);
                    yield break;
                }
                Directory.CreateDirectory(Path.GetDirectoryName(cachePath));
                File.WriteAllBytes(cachePath, request.downloadHandler.data);
                path = cachePath;
            }
        }
        _progress[bundleName] = 0.9f;
        if (!loadToMemory)
        {
            _loading.Remove(bundleName);
            yield break;
        }

        AssetBundleCreateRequest load = AssetBundle.LoadFromFileAsync(path);
        yield return load;
        if (load.assetBundle == null)
        {
            Debug.LogWarningFormat("[AssetBundlesLoader] {0} could not be loaded from {1}", bundleName, path);
            yield return Fail(bundleName);
            yield break;
        }
        _bundles[bundleName] = load.assetBundle;
        _bundleFullVersions[bundleName] = bundleParams.fullVersion;
        _progress[bundleName] = 1f;
        _loading.Remove(bundleName);
        if (OnAssetBundleLoad != null)
            OnAssetBundleLoad(bundleName);
    }

    private IEnumerator Fail(string bundleName)
    {
        _progress[bundleName] = 0f;
        float retryTime = Time.unscaledTime + RETRY_DELAY;
        while (Time.unscaledTime < retryTime)
            yield return null;
        _loading.Remove(bundleName);
        if (OnAssetBundleLoad != null)
            OnAssetBundleLoad(bundleName);
    }

    /// <summary>
    /// The bundle on the device (shipped in streaming assets or downloaded), or null.
    /// </summary>
    private string GetLocalPath(BundleParams bundleParams)
    {
        string fileName = string.IsNullOrEmpty(bundleParams.fileName) ? bundleParams.name : bundleParams.fileName;
        if (ResourceManager.GetGeneralSettings().LoadBundlesFromStreamingAssets)
        {
            string shipped = Path.Combine(Application.streamingAssetsPath, "AssetBundles", fileName);
            if (File.Exists(shipped) || Directory.Exists(shipped))
                return shipped;
        }
        string cached = GetCachePath(bundleParams);
        return File.Exists(cached) ? cached : null;
    }

    private string GetCachePath(BundleParams bundleParams)
    {
        string fileName = string.IsNullOrEmpty(bundleParams.fileName) ? bundleParams.name : bundleParams.fileName;
        return Path.Combine(Application.persistentDataPath, "AssetBundles", fileName + "_" + bundleParams.version);
    }

    /// <summary>
    /// "Assets/Resources/Folder/Name.ext" (or ".../Localization/Resources/...") gives "Folder/Name";
    /// a path outside a Resources folder gives null.
    /// </summary>
    private static string ToResourcesPath(string assetPath)
    {
        int index = assetPath.LastIndexOf("/Resources/", StringComparison.Ordinal);
        if (index < 0)
            return null;
        string path = assetPath.Substring(index + "/Resources/".Length);
        int dot = path.LastIndexOf('.');
        return dot > path.LastIndexOf('/') ? path.Substring(0, dot) : path;
    }
}
