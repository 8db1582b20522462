/*
 * Swaps the texture of a Spine SkeletonGraphic through the preloadable resource base. Store
 * records the name of the texture the graphic shows, Restore applies the loaded _asset as an
 * override, and Unload clears that override. With _dynamicLoad set, enabling the object preloads
 * and disabling it unloads.
 */
using Spine.Unity;
using UnityEngine;

[RequireComponent(typeof(SkeletonGraphic))]
[RequireComponent(typeof(CanvasRenderer))]
public class SpineGraphicTextureResPreloadable : PreloadableResourceAsset<Texture> {
	#region Inspector
	[SerializeField]
	private Texture _originTexture;
	[SerializeField]
	private string _originPath;
	[SerializeField]
	private bool _dynamicLoad;
	#endregion

	#region Private
	private SkeletonGraphic     _skeletonGraphic;
	private CanvasRenderer      _canvasRenderer;
	#endregion

	#region Monobehaviour
	private void OnEnable() {
		// Skips loading when an asset is already held, so re-enabling does not load a second time.
		if (_dynamicLoad && CanLoad() && _asset == null) {
			Preload(true);
		}
	}

	private void OnDisable() {
		if (_dynamicLoad && _asset != null) {
			Unload();
		}
	}
	#endregion

	#region IPreloadable
	public override void Unload() {
		CacheComponents();

		// The override is cleared before base.Unload runs, so the graphic falls back to its own
		// texture.
		_skeletonGraphic.OverrideTexture = null;
		base.Unload();
	}

	// переопределение через Resource path оригинала, хранимого в спайн анимации
	public override void Store() {
		CacheComponents();
		_originTexture = _skeletonGraphic.mainTexture;

		// With no texture, _assetName keeps its previous value.
		if (_originTexture == null) {
			if (ResourceManager.GetGeneralSettings().DebugMode) {
				Debug.LogError("[SpineGraphicPreloadable.Store] _originTexture is Null! " + gameObject.name,gameObject);
			}
			return;
		}

		_assetName = _originTexture.name;
	}

	public override void Restore() {
		if (_asset == null) {
			return;
		}

		CacheComponents();
		
		_skeletonGraphic.OverrideTexture = _asset;
	}
	#endregion

	#region Private methods
	/// <summary>
	/// Looks each component up on first use and reuses it afterwards.
	/// </summary>
	private void CacheComponents() {
		if (_canvasRenderer == null) {
			_canvasRenderer = gameObject.GetComponent<CanvasRenderer>();
		}
		if (_skeletonGraphic == null) {
			_skeletonGraphic = gameObject.GetComponent<SkeletonGraphic>();
		}
	}
	#endregion
}
