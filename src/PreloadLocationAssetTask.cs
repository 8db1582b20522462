/*
 * Bundle task for a neighbouring location. Unless NessesaryLoad is set, Do completes at once and
 * the download starts later in DoPostAction, after all tasks of the load are done, and only if the
 * bundle is neither loaded nor cached. With NessesaryLoad set, Do loads the bundle and waits like
 * a normal load task.
 */
using UnityEngine;

public class PreloadLocationAssetTask : BaseBundleAssetTask
{
    public bool NessesaryLoad;

    public PreloadLocationAssetTask(string bundleName) : base(bundleName)
    {
    }

    public override void Do()
    {
        if (!NessesaryLoad || MonoSingleton<AssetBundlesLoader>.Instance.IsAssetBundleLoaded(BundleName) || MonoSingleton<AssetBundlesLoader>.Instance.IsBundlesDisabled())
        {
            IsCompleted = true;
            return;
        }

        MonoSingleton<AssetBundlesLoader>.Instance.LoadAssetBundle(BundleName, true);
    }

    public override void DoPostAction()
    {
        if (NessesaryLoad) return;
        var m = MonoSingleton<AssetBundlesLoader>.Instance;
        if(!m.IsAssetBundleLoaded(BundleName) && !m.IsBundleCached(BundleName))
        {
            m.LoadAssetBundle(BundleName, false);
        }
    }
}
