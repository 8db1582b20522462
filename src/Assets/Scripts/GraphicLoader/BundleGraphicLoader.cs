/*
 * Assigns sprites from asset bundles to Image components when the component is enabled. Graphics
 * entries are grouped by AssetPath, and each distinct path is loaded once using the BundleName of
 * its first entry. Each Image then gets the sprite whose name equals its SpriteName. The sync path
 * reads sprites through AssetBundlesLoader at once, while the async path issues ABAssetCollection
 * requests and assigns sprites in their OnLoaded callbacks. _graphicLoaded stops reloading on
 * repeated enables, and OnDisable clears sprites and cancels requests, which during play happens
 * only in async mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.GraphicLoader
{
	[ExecuteInEditMode]
	public class BundleGraphicLoader : MonoBehaviour
	{
		[Serializable]
		public class SpriteAsset
		{
			public string AssetPath;
			public string BundleName;
			public string SpriteName;
			public bool Ignore;
		}

		[Serializable]
		public class GraphicList : KVPList<Image, SpriteAsset>
		{ }

		public GraphicList Graphics;

		public bool IncludeInactive = false;

		public bool Disabled = false;

		[SerializeField]
		private bool _preloadOnAwake = false;
		[SerializeField]
		private bool _asyncLoad = false;

		/// <summary>
		/// Set at the end of either load pass and cleared by OnDisable; OnEnable loads nothing
		/// while it is true.
		/// </summary>
		private bool _graphicLoaded = false;

		/// <summary>
		/// Holds the async requests so OnDisable can cancel and unload them; a non-empty list also
		/// blocks a second async pass.
		/// </summary>
		private List<ABAssetCollection.AssetLoadRequest> _assetLoadReqList;

		private void LoadGraphicAsync()
		{
			if (Graphics == null)
			{
				return;
			}

			if (_assetLoadReqList == null)
			{
				_assetLoadReqList = new List<ABAssetCollection.AssetLoadRequest>();
			}

			// Requests from an earlier pass are still pending or loaded, so no new ones are
			// issued.
			if (_assetLoadReqList.Count > 0)
			{
				return;
			}

			// Example: three Images, two on atlas A and one on atlas B, give two loads, not three.
			var assets = Graphics.Select(x => x.Value.AssetPath).Distinct().ToArray();

			foreach (var atlas in assets)
			{
				var elements = Graphics.Where(x => x.Value.AssetPath == atlas);
				// Only the first entry's BundleName is read, so entries sharing a path must share
				// a bundle.
				var bundleName = elements.ElementAt(0).Value.BundleName;

				var coll = ABAssetCollection.Create(bundleName);

				var assetReq = coll.LoadAsset(atlas);
				_assetLoadReqList.Add(assetReq);

				// The callback enumerates the lazy elements query when it fires, so it sees
				// Graphics as it is at that moment.
				assetReq.OnLoaded += (ABAssetCollection.AssetLoadRequest req) =>
				{
					var sprites = req.GetAllAssets<Sprite>();

					if (sprites != null && sprites.Length > 0)
					{
						foreach (var element in elements)
						{
							// First throws if no sprite in the asset has the entry's SpriteName.
							element.Key.sprite = sprites.First(x => x.name == element.Value.SpriteName);
						}
					}
				};
			}

			// Set as soon as requests are issued, before any callback has assigned a sprite.
			_graphicLoaded = true;
		}

		private void LoadGraphic()
		{
			if (Graphics == null)
			{
				return;
			}

			var assets = Graphics.Select(x => x.Value.AssetPath).Distinct().ToArray();

			foreach (var assetPath in assets)
			{
				var tempAtlas = assetPath;

				var elements = Graphics.Where(x => x.Value.AssetPath == tempAtlas);
				var bundleName = elements.ElementAt(0).Value.BundleName;

				var sprites = AssetBundlesLoader.Instance.GetBundleAssetWithSubAssets<Sprite>(bundleName, assetPath);

				if (sprites != null && sprites.Length > 0)
				{
					foreach (var element in elements)
					{
						element.Key.sprite = sprites.First(x => x.name == element.Value.SpriteName);
					}
				}
			}

			_graphicLoaded = true;
		}

		/// <summary>
		/// When _preloadOnAwake is set, loading starts in Awake, and the later OnEnable then skips
		/// it because _graphicLoaded is already true.
		/// </summary>
		private void Awake()
		{
			if (_preloadOnAwake)
			{
				OnEnable();
			}
		}

		private void OnEnable()
		{
			if (Disabled)
			{
				return;
			}

			if (!_graphicLoaded)
			{
				if (_asyncLoad)
				{
					LoadGraphicAsync();
				}
				else
				{
					LoadGraphic();
				}
			}
		}

		private void OnDisable()
		{
			if (Disabled)
			{
				return;
			}

			// In play mode with sync loading, sprites stay assigned across disable and enable, and
			// no reload takes place.
			if (Application.isPlaying && !_asyncLoad)
			{
				return;
			}

			foreach (var element in Graphics)
			{
				element.Key.sprite = null;
			}

			if (_asyncLoad)
			{
				foreach (var assetReq in _assetLoadReqList)
				{
					assetReq.CancelAndUnload();
				}				

				// An empty list lets the next async pass issue fresh requests.
				_assetLoadReqList.Clear();
			}

			_graphicLoaded = false;
		}
	}
}
