/// <summary>
/// Forces a fresh load of a bundle. The constructor unloads it if it is loaded, and each Do
/// requests a load until the bundle reports loaded; a later Do then sets IsCompleted.
/// </summary>
public class ReloadBundleAssetTask : BaseBundleAssetTask
{

    public ReloadBundleAssetTask(string bundleName) : base(bundleName)
    {
        if (AssetBundlesLoader.Instance.IsAssetBundleLoaded(bundleName))
        {
            AssetBundlesLoader.Instance.UnloadAssetBundle(bundleName, true, true);
        }
    }

    public override void Do()
    {
        if (AssetBundlesLoader.Instance.IsAssetBundleLoaded(BundleName))
        {
            IsCompleted = true;
        }
        else
        {
            AssetBundlesLoader.Instance.LoadAssetBundle(BundleName, true);
        }
    }
}
