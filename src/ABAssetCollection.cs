using System;
using System.Collections;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Loads the assets of one bundle for callers that wait for them: a request answers through
/// OnLoaded once the bundle is loaded (at the earliest on the next frame, so a handler added right
/// after LoadAsset is called), with the asset and the assets inside it, unless it was cancelled.
/// </summary>
public class ABAssetCollection
{
	private readonly string _bundleName;

	private ABAssetCollection(string bundleName)
	{
		_bundleName = bundleName;
	}

	public static ABAssetCollection Create(string bundleName)
	{
		return new ABAssetCollection(bundleName);
	}

	public AssetLoadRequest LoadAsset(string assetPath)
	{
		var request = new AssetLoadRequest(_bundleName, assetPath);
		AssetBundlesLoader.Instance.StartCoroutine(request.Load());
		return request;
	}

	public class AssetLoadRequest
	{
		private readonly string _bundleName;
		private readonly string _assetPath;
		private Object[] _assets;
		private bool _cancelled;

		public event Action<AssetLoadRequest> OnLoaded;

		internal AssetLoadRequest(string bundleName, string assetPath)
		{
			_bundleName = bundleName;
			_assetPath = assetPath;
		}

		internal IEnumerator Load()
		{
			var loader = AssetBundlesLoader.Instance;
			do
			{
				yield return null;
			}
			while (!_cancelled && !loader.IsBundlesDisabled() && !loader.IsAssetBundleLoaded(_bundleName));

			if (_cancelled)
				yield break;
			_assets = loader.GetBundleAssetWithSubAssets<Object>(_bundleName, _assetPath) ?? new Object[0];
			if (OnLoaded != null)
				OnLoaded(this);
		}

		/// <summary>
		/// A pending request never answers; a finished one lets its assets go.
		/// </summary>
		public void CancelAndUnload()
		{
			_cancelled = true;
			_assets = null;
		}

		public T[] GetAllAssets<T>() where T : Object
		{
			if (_assets == null)
				return null;
			return Array.ConvertAll(Array.FindAll(_assets, a => a is T), a => (T)a);
		}
	}
}
