using UnityEngine;

/// <summary>
/// A component whose asset is loaded from Resources on demand: Store records the name of the asset
/// that it shows, Preload loads that asset (and applies it through Restore when asked), Unload lets
/// it go.
/// </summary>
public abstract class PreloadableResourceAsset<T> : MonoBehaviour, IPreloadable where T : Object
{
	protected T _asset;
	protected string _assetName;

	public virtual bool CanLoad()
	{
		return !string.IsNullOrEmpty(_assetName);
	}

	public bool IsLoaded()
	{
		return _asset != null;
	}

	public bool Preload(bool restore)
	{
		if (!CanLoad())
		{
			return false;
		}

		_asset = Resources.Load<T>(_assetName);
		if (_asset == null)
		{
			return false;
		}

		if (restore)
		{
			Restore();
		}
		return true;
	}

	public virtual void Unload()
	{
		_asset = null;
	}

	public abstract void Store();

	public abstract void Restore();
}
