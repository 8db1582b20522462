
//Таск загружает бандл, если он ещё не загружен или загружена другая версия
public class LoadInitialBundleTask : BaseBundleAssetTask
{
	public LoadInitialBundleTask(string bundleName) : base(bundleName)
	{
		
	}

	/// <summary>
	/// A loading screen is requested only while the bundle is not cached.
	/// </summary>
	public override bool IsLoadingScreenRequeired()
	{
		return !AssetBundlesLoader.Instance.IsBundleCached(BundleName);
	}

	/// <summary>
	/// Completes at once when bundles are disabled or the loaded bundle's full version matches.
	/// Otherwise a loaded bundle of another version is unloaded, a load starts, and IsCompleted
	/// stays false until a later Do sees the matching version.
	/// </summary>
	public override void Do() {
		if (AssetBundlesLoader.Instance.IsBundlesDisabled()) {
			IsCompleted = true;
			return;
		}
		
		if (AssetBundlesLoader.Instance.IsAssetBundleLoaded(BundleName, out var fullVersion))
		{
			if (AssetBundlesLoader.Instance.IsBundleFullVersionEqual(BundleName, fullVersion)) {
				IsCompleted = true;
				return;
			}
			
			AssetBundlesLoader.Instance.UnloadAssetBundle( BundleName, true );
		}
		
		AssetBundlesLoader.Instance.LoadAssetBundle(BundleName);
	}
}
