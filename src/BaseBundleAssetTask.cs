/*
 * Base for one per-bundle loading step: the loaders call Do, poll IsCompleted, which only
 * subclasses set, and call DoPostAction once every task is complete.
 */
using System.Collections.Generic;

public abstract class BaseBundleAssetTask
{
	public string BundleName { get; private set; }
	public bool IsCompleted { get; protected set; }

	protected List<BaseLocationAsset> _locationAssets = new List<BaseLocationAsset>();

	public BaseBundleAssetTask(string bundleName)
	{
		BundleName = bundleName;
	}

	public abstract void Do();

	public void AddLocationAsset(BaseLocationAsset locationAsset)
	{
		_locationAssets.Add(locationAsset);
	}
	
	public virtual bool IsLoadingScreenRequeired()
	{
		return false;
	}

	public virtual void DoPostAction()
	{
	}
}
