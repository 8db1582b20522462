/*
 * Bundle task that detaches a bundle's assets from the scene and then unloads it, completing
 * synchronously within one Do call.
 */
using UnityEngine;

public class UnloadLocationAssetTask : BaseBundleAssetTask
{
    public UnloadLocationAssetTask(string bundleName) : base(bundleName)
    {
    }

    public override void Do()
    {
        // The location part with the same variant bundle name has each of its sprite renderers
        // cleared; null entries are logged and skipped.
        int index = LocationAssetManager.Instance.LocationParts.FindIndex(x =>
            AssetBundleVariants.GetBundleVariantName(x.bundleName) == BundleName);
        if (index != -1)
        {
            var part = LocationAssetManager.Instance.LocationParts[index];
            for (int i = 0,count = part.atlases.Count; i < count; i++)
            {
                var atlas = part.atlases[i];
                for (int j = 0, count2 = atlas.assets.Count; j < count2; j++)
                {
                    var sprite = atlas.assets[j];
                    for (int k = 0, count3 = sprite.spriteRenderers.Count; k < count3; k++)
                    {
                        if(sprite.spriteRenderers[k] == null)
                        {
                            Debug.LogError("Null spriteRenderer in list asset: " + sprite.spriteName);
                            continue;
                        }
                        sprite.spriteRenderers[k].sprite = null;
                    }
                }
            }
        }

        // Each location asset attached to this task clears its own object.
        foreach (var locationAsset in _locationAssets)
        {
            locationAsset.ClearObject();
        }

        // The loader is asked to unload only a bundle it holds, after the references above were
        // cleared.
        if (MonoSingleton<AssetBundlesLoader>.Instance.IsAssetBundleLoaded(BundleName))
            MonoSingleton<AssetBundlesLoader>.Instance.UnloadAssetBundle(BundleName, false, true);

        IsCompleted = true;
    }
}
