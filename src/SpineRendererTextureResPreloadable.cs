/*
 * Swaps the main texture of a Spine SkeletonRenderer's mesh through the preloadable resource base.
 * It uses a MaterialPropertyBlock, so the shared material itself is left unchanged. Store
 * remembers the material's original texture and its name, Restore puts the loaded _asset into
 * _MainTex, and Unload puts the original back. With _dynamicLoad set, enabling the object preloads
 * and disabling it unloads.
 */
using Spine.Unity;
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(SkeletonRenderer))]
public class SpineRendererTextureResPreloadable : PreloadableResourceAsset<Texture> {
	#region Private
    /// <summary>
    /// Shader property that both Restore and Unload write.
    /// </summary>
    private const string MAT_TEX_PROP = "_MainTex";
	#endregion

	#region Inspector
	[SerializeField]
	private Texture _originTexture;
	[SerializeField]
	private string _originPath;
	[SerializeField]
	private bool _dynamicLoad;
	#endregion

	#region Private
	private SkeletonRenderer 		_skeletonRenderer;
	private MeshRenderer			_meshRenderer;
	private MaterialPropertyBlock	_matPropBlock;
	#endregion

	#region Monobehaviour
	private void OnEnable() {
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
	/// <summary>
	/// The original texture is written back after base.Unload. Changing the block alone does
	/// nothing until SetPropertyBlock hands it to the renderer.
	/// </summary>
	public override void Unload() {
		base.Unload();
		CacheComponents();

        _matPropBlock.SetTexture(MAT_TEX_PROP, _originTexture);
        _meshRenderer.SetPropertyBlock(_matPropBlock);
    }

    // переопределение через Resource path оригинала, хранимого в спайн анимации
    public override void Store() {
		CacheComponents();

        // Reads sharedMaterial rather than material, so no per-renderer material instance is
        // created.
        _originTexture = _meshRenderer.sharedMaterial.mainTexture;

        if (_originTexture == null) {
			if (ResourceManager.GetGeneralSettings().DebugMode) {
				Debug.LogError("[SpineGraphicPreloadable.Store] _originTexture is Null! " + gameObject.name, gameObject);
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

        _matPropBlock.SetTexture(MAT_TEX_PROP, _asset);
        _meshRenderer.SetPropertyBlock(_matPropBlock);
    }
	#endregion

	#region Private methods
	private void CacheComponents() {
		// One block is created and then reused for every write.
		if (_matPropBlock == null) {
			_matPropBlock = new MaterialPropertyBlock();
		}
		if (_meshRenderer == null) {
			_meshRenderer = gameObject.GetComponent<MeshRenderer>();
		}
		if (_skeletonRenderer == null) {
			_skeletonRenderer = gameObject.GetComponent<SkeletonRenderer>();
		}
	}
	#endregion
}
