/*
 * Loads the startup set of thirteen bundles through the AssetBundlesLoader singleton and reports
 * the end by callback. "settings" uses LoadSettingsBundleTask and the others use
 * LoadInitialBundleTask. The start call subscribes to the bundle-load event, may request a loading
 * screen, and runs every task once. Each later event reruns the matching unfinished task and
 * rechecks. On completion, post actions run, the map is cleared, the event is unsubscribed, the
 * current language is switched again, and the callback gets true. Under DebugMode2 the whole run
 * is timed and logged.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public class InitialBundlesLoader
{
	private bool _bundlesLoading;
	
	private Action<bool> _assetsLoadCallback;
	private Dictionary<string, BaseBundleAssetTask> _tasksDict;
	private Stopwatch _sw = new Stopwatch();
	
	public void LoadInitialBundles(Action assetsStartLoadCallback, Action<bool> assetsLoadCallback) {
		// A second call while loading returns at once, and its callbacks are dropped.
		if (_bundlesLoading)
			return;

		// The stopwatch only runs in debug mode; the finish log reads it under the same flag.
		if (ResourceManager.GetGeneralSettings().DebugMode2) {
			UnityEngine.Debug.Log("Start load initial bundles");
			_sw.Reset();
			_sw.Start();
		}

		if (!AssetBundlesLoader.HasInstance)
			AssetBundlesLoader.CreateInstance();

		AssetBundlesLoader.Instance.OnAssetBundleLoad += OnAssetBundleLoad;
		
		_bundlesLoading = true;
		_assetsLoadCallback = assetsLoadCallback;

		CreateTasks();
		if (_tasksDict.Values.Any(x => x.IsLoadingScreenRequeired()))
			assetsStartLoadCallback.Invoke();

		DoTasks();
	}
	
	public float GetProgressValue()
	{
		int count = 0;
		float progress = 0;

		// Before the first load the map is null, so progress is 0; after completion the map is
		// empty, count stays 0, and the final check returns 1.
		if (_tasksDict == null)
			return 0;
			
		foreach (var task in _tasksDict.Values)
		{
			if (task == null)
				continue;
			count++;
			progress += AssetBundlesLoader.Instance.GetBundleLoadingProgress(task.BundleName);
		}
		
		return count <= 0 ? 1 : progress / count;
	}

	private void CreateTasks()
	{
		_tasksDict = new Dictionary<string, BaseBundleAssetTask>();
		_tasksDict.Add("settings", new LoadSettingsBundleTask("settings"));

		_tasksDict.Add("settings_levels", new LoadInitialBundleTask("settings_levels"));
		_tasksDict.Add("settings_text", new LoadInitialBundleTask("settings_text"));
		_tasksDict.Add("commonresources", new LoadInitialBundleTask("commonresources"));
		_tasksDict.Add("uibundle", new LoadInitialBundleTask("uibundle"));
		_tasksDict.Add("dialogues", new LoadInitialBundleTask("dialogues"));
		_tasksDict.Add("loc_particles", new LoadInitialBundleTask("loc_particles"));
		_tasksDict.Add("ui_anims", new LoadInitialBundleTask("ui_anims"));
		_tasksDict.Add("audio", new LoadInitialBundleTask("audio"));
		_tasksDict.Add("characters", new LoadInitialBundleTask("characters"));
		_tasksDict.Add("blast_res", new LoadInitialBundleTask("blast_res"));
		_tasksDict.Add("settings_fue", new LoadInitialBundleTask("settings_fue"));
		_tasksDict.Add("lootbox", new LoadInitialBundleTask("lootbox"));
	}

	private void CheckAllBundlesLoaded()
	{
		if (!_bundlesLoading)
			return;
		
		// Runs only when no task is incomplete; a single unfinished bundle keeps the whole set
		// waiting.
		if (!_tasksDict.Values.Any(x => !x.IsCompleted))
		{
			foreach (var task in _tasksDict.Values)
			{
				task.DoPostAction();
			}
			
			_tasksDict.Clear();
			_bundlesLoading = false;

			AssetBundlesLoader.Instance.OnAssetBundleLoad -= OnAssetBundleLoad;
			// Switches to the current language again only once all bundles, settings_text among
			// them, are loaded, just before the callback.
			Language.SwitchLanguage(Language.CurrentLanguage(), true);

			if (ResourceManager.GetGeneralSettings().DebugMode2)
			{
				UnityEngine.Debug.Log($"Finish load initial bundles, duration: {_sw.GetElapsedMsAndStop()}");
			}
			
			_assetsLoadCallback(true);
		}
	}

	private void DoTasks()
	{
		// Iterates over a copy of the values, so the map can be cleared during a task's Do without
		// breaking the loop, for instance when a load event completes the set.
		foreach (var task in _tasksDict.Values.ToArray())
		{
			task.Do();
		}
		
		CheckAllBundlesLoaded();
	}

	private void OnAssetBundleLoad(string bundleName)
	{
		if (_tasksDict.ContainsKey(bundleName) && !_tasksDict[bundleName].IsCompleted)
			_tasksDict[bundleName].Do();
		// Unlike BlastBundlesLoader, this check runs on every load event, including events for
		// bundles that are not in the map.
		CheckAllBundlesLoaded();
	}
}
