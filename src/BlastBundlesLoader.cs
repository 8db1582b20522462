/*
 * Loads two fixed bundles through the AssetBundlesLoader singleton and reports the end by
 * callback. LoadBundles subscribes to the bundle-load event, builds one task per bundle, calls the
 * start callback if any bundle needs a loading screen, then runs every task once. Each later load
 * event reruns the matching unfinished task. When no task is left incomplete, post actions run,
 * the map is cleared, the event is unsubscribed and the callback gets true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public class BlastBundlesLoader
{
	public bool BundlesLoading { get { return _bundlesLoading; } }
	private bool _bundlesLoading;
	
	private Action<bool> _assetsLoadCallback;
	private Dictionary<string, BaseBundleAssetTask> _tasksDict = new Dictionary<string, BaseBundleAssetTask>();
	private bool _doTasks;
	
	public void LoadBundles(Action assetsStartLoadCallback, Action<bool> assetsLoadCallback)
	{
		// A second call while loading returns at once, and its callbacks are never stored.
		if (_bundlesLoading)
			return;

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
		if (_tasksDict == null)
			return 0;
			
		// An empty map, which is the state after completion clears it, counts as fully loaded.
		if (_tasksDict.Count == 0)
			return 1;
			
		int count = 0;
		float progress = 0;
		foreach (var task in _tasksDict.Values)
		{
			if (task == null)
				continue;
			count++;
			progress += AssetBundlesLoader.Instance.GetBundleLoadingProgress(task.BundleName);
		}
		
		// Plain average of per-bundle progress: bundles at 0.5 and 1.0 give 0.75.
		return count <= 0 ? 1 : progress / count;
	}

	private void CreateTasks()
	{
		_tasksDict = new Dictionary<string, BaseBundleAssetTask>();
		_tasksDict.Add("blast_res", new LoadInitialBundleTask("blast_res"));
		_tasksDict.Add("blast_fue", new LoadInitialBundleTask("blast_fue"));
	}

	private void CheckAllBundlesLoaded()
	{
		if (!_bundlesLoading)
			return;

		// Holds back checks raised by load events during the first Do pass; DoTasks runs the check
		// itself once its loop ends, so completion is handled once.
		if (_doTasks)
			return;

		if (!_tasksDict.Values.Any(x => !x.IsCompleted))
		{
			foreach (var task in _tasksDict.Values)
			{
				task.DoPostAction();
			}
			
			_tasksDict.Clear();
			_bundlesLoading = false;

			AssetBundlesLoader.Instance.OnAssetBundleLoad -= OnAssetBundleLoad;
			_assetsLoadCallback(true);
		}
	}

	private void DoTasks()
	{
		_doTasks = true;
		foreach (var task in _tasksDict.Values)
		{
			task.Do();
		}
		_doTasks = false;
		CheckAllBundlesLoaded();
	}

	private void OnAssetBundleLoad(string bundleName)
	{
		if (_tasksDict.ContainsKey(bundleName) && !_tasksDict[bundleName].IsCompleted) {
			_tasksDict[bundleName].Do();
			CheckAllBundlesLoaded();
		}
	}
}
