/*
 * Coordinates loading the current location's asset bundles into the scene. LoadAssetsToScene
 * builds one task per bundle, keyed by variant bundle name, whose kind (load, preload or unload)
 * depends on the bundle name and the current chapter's location index, then runs each task once.
 * Tasks that start an asynchronous load stay incomplete until the loader's OnAssetBundleLoad event
 * makes this class run them again. After each pass it checks whether all are done, and if so runs
 * post actions, restores sprite sizes, unsubscribes and reports success through the stored
 * callback.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text.RegularExpressions;
using Assets.Scripts.Quests;
using Spine.Unity;

public class LocationBundlesController
{
    /// <summary>
    /// True from LoadAssetsToScene until completion is reported; it keeps the completion step from
    /// running more than once per load.
    /// </summary>
    private bool _bundlesLoading;
    private Action<bool> _assetsLoadCallback;
    /// <summary>
    /// Bundles that get a task even when no location asset or part names them, so CreateTask can
    /// decide to load, preload or unload them.
    /// </summary>
    private static string[] relativeBundles = new[]
    {
        "loc1_characters",
        "loc2_characters",
        "loc3_characters",
        "loc4_characters",
        "loc5_characters",
        "loc1_building_anims_hd",
        "loc2_building_anims_hd",
        "loc3_building_anims_hd",
        "loc4_building_anims_hd",
        "loc5_building_anims_hd",
        "loc3_audio",
        "loc4_audio"
    };
    /// <summary>
    /// Each pattern captures the location number after "loc"; they are unanchored and match
    /// anywhere in the variant name.
    /// </summary>
    private static readonly Regex _locBundleDefault = new Regex(@"loc([\d]*)_def_sprites_");
    private static readonly Regex _locBundleRepaired = new Regex(@"loc([\d]*)_rep_sprites_");
    private static readonly Regex _locBuildingAnimBundle = new Regex(@"loc([\d]*)_building_anims_");
    private static readonly Regex _locCharacterBundle = new Regex(@"loc([\d]*)_characters");
    private static readonly Regex _locAudioBundle = new Regex(@"loc([\d]*)_audio");
    private static readonly Regex _locUIBundle = new Regex(@"loc([\d]*)_uibundle");
    /// <summary>
    /// Patterns for bundles that are only preloaded or unloaded by location number; a match for the
    /// current or an earlier location falls through to a plain load task.
    /// </summary>
    private static Regex[] relativeBundlesRegex = new[]
    {
        _locBuildingAnimBundle,
        _locAudioBundle,
        _locUIBundle,
    };
    private Dictionary<string, BaseBundleAssetTask> _tasksDict;
    /// <summary>
    /// Set while DoTasks iterates the task dictionary; the debug logs flag code that would create,
    /// add or clear tasks during that iteration, which would change the dictionary mid-enumeration.
    /// </summary>
    private bool _busy;

    private Stopwatch _sw = new Stopwatch();

    public void LoadAssetsToScene(Action assetsStartLoadCallback, Action<bool> assetsLoadCallback)
    {
        if (ResourceManager.GetGeneralSettings().DebugMode2)
            UnityEngine.Debug.Log("Start load location bundles");

        if (ResourceManager.GetGeneralSettings().DebugMode2)
        {
            _sw.Reset();
            _sw.Start();
        }

        if (!MonoSingleton<AssetBundlesLoader>.HasInstance)
            MonoSingleton<AssetBundlesLoader>.CreateInstance();

        // Removed again in CheckAllTasksCompleted once every task is done.
        MonoSingleton<AssetBundlesLoader>.Instance.OnAssetBundleLoad += OnAssetBundleLoad;

        _bundlesLoading = true;
        _assetsLoadCallback = assetsLoadCallback;

        CreateTasks();

        // The start callback runs only if some bundle is not cached; the finish callback is called
        // on completion either way.
        if (_tasksDict.Values.Any(x => x.IsLoadingScreenRequeired()))
            assetsStartLoadCallback();

        DoTasks();
    }

    /// <summary>
    /// Counts only LoadLocationAssetsTask entries; one completed of three gives "1/3".
    /// </summary>
    public string GetProgressString()
    {
        int count = 0;
        int loadedCount = 0;
        foreach (var locAssetTask in _tasksDict.Values)
        {
            if (!(locAssetTask is LoadLocationAssetsTask)) continue;
            count++;
            if (locAssetTask.IsCompleted) loadedCount++;
        }
        return string.Format("{0}/{1}", loadedCount, count);
    }

    /// <summary>
    /// Averages the loader's progress over LoadLocationAssetsTask entries: bundles at 0.5 and 1.0
    /// give 0.75. With no such tasks, including after completion clears the dictionary, it reports
    /// 1.
    /// </summary>
    public float GetProgressValue()
    {
        int count = 0;
        float sum = 0;
        if(_tasksDict == null)
            return 1;
        foreach (var locAssetTask in _tasksDict.Values)
        {
            if (!(locAssetTask is LoadLocationAssetsTask)) continue;
            count++;
            sum += MonoSingleton<AssetBundlesLoader>.Instance.GetBundleLoadingProgress(locAssetTask.BundleName);
        }
        return count > 0 ? sum / count : 1;
    }

    private void CreateTasks()
    {
        if (_busy && ResourceManager.GetGeneralSettings().DebugMode2)
            UnityEngine.Debug.Log("[LocationBundlesController] Try CreateTasks when already in loop!");

        // A fresh dictionary per load; bundles named by assets, parts and the fixed list collapse
        // into one task per variant name.
        _tasksDict = new Dictionary<string, BaseBundleAssetTask>();
        var locAssets = LocationAssetManager.Instance.LocAssets;

        BaseLocationAsset locationAsset;
        for (int i = 0, count = locAssets.Length; i < count; i++)
        {
            locationAsset = locAssets[i];
            // Assets whose NeedLoad is false get no task and are not attached to one.
            if (!locationAsset.NeedLoad())continue;
            AddLocationAssetToTask(locationAsset);
        }

        foreach (var locPart in LocationAssetManager.Instance.LocationParts)
        {
            // Parts only ensure a task exists; tasks find their parts themselves by bundle name.
            AddLocationAssetToTask(locPart);
        }

        foreach (var relativeBundle in relativeBundles)
        {
            var bundleName = AssetBundleVariants.GetBundleVariantName(relativeBundle);
            if (!_tasksDict.ContainsKey(bundleName))
            {
                _tasksDict.Add(bundleName, CreateTask(bundleName));
            }
        }
    }

    private void AddLocationAssetToTask(BaseLocationAsset locationAsset)
    {
        string bundleName = locationAsset.bundleName;
        bundleName = AssetBundleVariants.GetBundleVariantName(bundleName);
        if (!_tasksDict.ContainsKey(bundleName))
        {
            if (_busy && ResourceManager.GetGeneralSettings().DebugMode2)
                UnityEngine.Debug.LogFormat("[LocationBundlesController] Try AddLocationAssetToTask {0} when already in loop!", bundleName);
            _tasksDict.Add(bundleName, CreateTask(bundleName));
        }
        // The asset is attached whether the task is new or existing, so one task serves every
        // asset in its bundle.
        _tasksDict[bundleName].AddLocationAsset(locationAsset);
    }


    private void AddLocationAssetToTask(LocationAssetManager.LocationPart locationPart)
    {
        string bundleName = locationPart.bundleName;
        bundleName = AssetBundleVariants.GetBundleVariantName(bundleName);
        if (!_tasksDict.ContainsKey(bundleName))
        {
            if (_busy && ResourceManager.GetGeneralSettings().DebugMode2)
                UnityEngine.Debug.LogFormat("[LocationBundlesController] Try AddLocationAssetToTask {0} when already in loop!", bundleName);
            _tasksDict.Add(bundleName, CreateTask(bundleName));
        }
    }

    private void DoTasks()
    {
        if (_busy && ResourceManager.GetGeneralSettings().DebugMode2)
            UnityEngine.Debug.Log("[LocationBundlesController] Try DoTasks when already in loop!");

        _busy = true;
        foreach (BaseBundleAssetTask task in _tasksDict.Values)
        {
            task.Do();
        }

        _busy = false;
        // If every task finished synchronously, the whole load completes here before any bundle
        // event arrives.
        CheckAllTasksCompleted();
    }

    private void CheckAllTasksCompleted()
    {
        if (!_bundlesLoading)
            return;

        // One pending task defers completion to a later bundle event.
        if (!_tasksDict.Values.Any(x => !x.IsCompleted))
        {
            // Post actions run over a copy of the values, before the dictionary is cleared.
            foreach (var task in _tasksDict.Values.ToArray())
            {
                task.DoPostAction();
            }

            if (_busy && ResourceManager.GetGeneralSettings().DebugMode2)
                UnityEngine.Debug.Log("[LocationBundlesController] Try Clear tasks when already in loop!");

            _tasksDict.Clear();

            _bundlesLoading = false;
            MonoSingleton<AssetBundlesLoader>.Instance.OnAssetBundleLoad -= OnAssetBundleLoad;

            // Renderer sizes recorded by LocationAssetManager are written back after all sprites
            // are assigned.
            LocationAssetManager.Instance.SpriteRenderersSize.ForEach(x =>
            {
                x.renderer.size = x.size;
            });

            if (ResourceManager.GetGeneralSettings().DebugMode2)
                UnityEngine.Debug.Log("Finish load location bundles, duration: " + DiagnosticsHelper.GetElapsedMsAndStop(_sw));

            _assetsLoadCallback(true);
        }
    }

    private void OnAssetBundleLoad(string bundleName)
    {
        // Events for bundles without a task, or whose task is finished, only trigger the
        // completion check.
        if (_tasksDict.ContainsKey(bundleName) && !_tasksDict[bundleName].IsCompleted)
        {
            _tasksDict[bundleName].Do();
        }

        CheckAllTasksCompleted();
    }

    /// <summary>
    /// Example with location index 2: loc1_def_sprites_x unloads; loc3_rep_sprites_x preloads and
    /// loc4_rep_sprites_x unloads; loc2_characters loads with Spine setup, loc3_characters
    /// preloads, loc4_characters unloads; loc3_audio preloads and loc4_audio unloads;
    /// loc2_def_sprites_x, loc1_characters and any other name get a plain load task.
    /// </summary>
    private BaseBundleAssetTask CreateTask(string bundleName)
    {
        int locationIndex = GetCurrentLocationIndex();
        Match match = _locBundleDefault.Match(bundleName);
        if (match.Success)
        {
            int index = int.Parse(match.Groups[1].Value);
            // Default-state sprites of earlier locations are unloaded.
            if (index < locationIndex)
            {
                if (ResourceManager.GetGeneralSettings().DebugMode)
                    UnityEngine.Debug.Log("Create UnloadLocationAssetTask: " + bundleName);
                return new UnloadLocationAssetTask(bundleName);
            }
        }

        match = _locBundleRepaired.Match(bundleName);
        if (match.Success)
        {
            int index = int.Parse(match.Groups[1].Value);
            // Repaired-state sprites two or more locations ahead are unloaded, and those of the
            // next location are preloaded.
            if (index > locationIndex + 1)
            {
                if (ResourceManager.GetGeneralSettings().DebugMode)
                    UnityEngine.Debug.Log("Create UnloadLocationAssetTask: " + bundleName);
                return new UnloadLocationAssetTask(bundleName);
            }

            if (index == locationIndex + 1)
            {
                if (ResourceManager.GetGeneralSettings().DebugMode)
                    UnityEngine.Debug.Log("Create PreloadLocationAssetTask: " + bundleName);
                return new PreloadLocationAssetTask(bundleName);
            }
        }

        match = _locCharacterBundle.Match(bundleName);

        if (match.Success)
        {
            int index = int.Parse(match.Groups[1].Value);
            if (index > locationIndex + 1)
            {
                return new UnloadLocationAssetTask(bundleName);
            }
            if (index == locationIndex + 1)
            {
                return new PreloadLocationAssetTask(bundleName);
            }
            if (index == locationIndex)
            {
                var loadTask = new LoadLocationAssetsTask(bundleName);
                // Only the current location's character bundle sets up Spine building animations.
                loadTask.LoadBuildingSpineAssets = true;
                return loadTask;
            }
        }

        foreach (var relBundleRegex in relativeBundlesRegex)
        {
            match = relBundleRegex.Match(bundleName);
            if (match.Success)
            {
                int index = int.Parse(match.Groups[1].Value);
                if (index > locationIndex + 1)
                {
                    if (ResourceManager.GetGeneralSettings().DebugMode)
                        UnityEngine.Debug.Log("Create Rel UnloadLocationAssetTask: " + bundleName);
                    return new UnloadLocationAssetTask(bundleName);
                }
                if (index == locationIndex + 1)
                {
                    if (ResourceManager.GetGeneralSettings().DebugMode)
                        UnityEngine.Debug.Log("Create Rel PreloadLocationAssetTask: " + bundleName);
                    return new PreloadLocationAssetTask(bundleName);
                }
            }
        }

        if (ResourceManager.GetGeneralSettings().DebugMode)
            UnityEngine.Debug.Log("Create LoadLocationAssetsTask: " + bundleName);
        return new LoadLocationAssetsTask(bundleName);
    }

    private int GetCurrentLocationIndex()
    {
        Chapter currentChapter = MonoSingleton<QuestSystem>.Instance.GetCurrentChapter();
        // Reads the quest system's current chapter, so a chapter must be active when tasks are
        // created.
        return currentChapter.LocationIndex;
    }
}
