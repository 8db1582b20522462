/*
 * Loading task for one asset bundle that, once the bundle is in memory, hooks its contents into
 * the scene. Do finishes at once when bundles are disabled, applies the assets when the bundle is
 * already loaded, or starts an asynchronous load and returns incomplete; the owning controller
 * calls Do again when the loader reports the bundle loaded. PutGameObjects fills three kinds of
 * targets in turn: sprites of the matching location part, Spine animations of the matching common
 * part, and the location assets attached to the task, then marks the task completed.
 */
using Assets.Scripts.Quests;
using Spine.Unity;
using UnityEngine;

public class LoadLocationAssetsTask : BaseBundleAssetTask
{
    /// <summary>
    /// Set by the controller only for the current location's character bundle; enables the Spine
    /// setup pass in PutGameObjects.
    /// </summary>
    public bool LoadBuildingSpineAssets;

    public LoadLocationAssetsTask(string bundleName) : base(bundleName)
    {
    }

    public override bool IsLoadingScreenRequeired()
    {
        // A loading screen is requested only when the bundle is not already in the loader's cache.
        return !MonoSingleton<AssetBundlesLoader>.Instance.IsBundleCached(BundleName);
    }

    public override void Do()
    {
        if (MonoSingleton<AssetBundlesLoader>.Instance.IsBundlesDisabled())
        {
            IsCompleted = true;
            return;
        }

        // When loading starts instead, IsCompleted stays false until a later Do finds the bundle
        // loaded.
        if (MonoSingleton<AssetBundlesLoader>.Instance.IsAssetBundleLoaded(BundleName))
            PutGameObjects();
        else
            MonoSingleton<AssetBundlesLoader>.Instance.LoadAssetBundle(BundleName, true);
    }

    private void PutGameObjects()
    {
        int locationIndex = MonoSingleton<QuestSystem>.Instance.GetCurrentChapter().LocationIndex;
        // A part matches when its variant bundle name equals this task's name; the first match is
        // used and -1 means none.
        int index = LocationAssetManager.Instance.LocationParts.FindIndex(x =>
            AssetBundleVariants.GetBundleVariantName(x.bundleName) == BundleName);
        if (index != -1)
        {
            var part = LocationAssetManager.Instance.LocationParts[index];
            for (int i = 0, count = part.atlases.Count; i < count; i++)
            {
                var atlas = part.atlases[i];
                var atlasData =
                    MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAssetByName<SpriteAssetData>(BundleName, atlas.atlasName);
                // A missing atlas skips all of its sprites but not the remaining atlases.
                if(atlasData == null)
                {
                    if(ResourceManager.GetGeneralSettings().DebugMode2)
                        UnityEngine.Debug.Log("Can't find SpriteAssetData:" + atlas.atlasPath + " in bundle: " + BundleName);
                    continue;
                }
                for (int j = 0, count2 = atlas.assets.Count; j < count2; j++)
                {
                    var sprite = atlas.assets[j];
                    var spriteInstance = atlasData.GetSprite(sprite.spriteName);
                    if (spriteInstance == null)
                    {
                        if (ResourceManager.GetGeneralSettings().DebugMode2)
                            UnityEngine.Debug.LogError(string.Format("Cant find sprite {0} in atlas {1}!", sprite.spriteName, atlas.atlasPath));
                        continue;
                    }

                    for (int k = 0, count3 = sprite.spriteRenderers.Count; k < count3; k++)
                    {
                        // The renderer's size is saved before the sprite is swapped and written
                        // back after, so the swap keeps the size set in the scene.
                        var size = sprite.spriteRenderers[k].size;
                        sprite.spriteRenderers[k].sprite = spriteInstance;
                        sprite.spriteRenderers[k].size = size;
                    }
                }
            }
        }

        index = LocationAssetManager.Instance.CommonLocationParts.FindIndex(x =>
            AssetBundleVariants.GetBundleVariantName(x.bundleName) == BundleName);
        if (index != -1)
        {
            var part = LocationAssetManager.Instance.CommonLocationParts[index];
            // Spine assets are applied only when the flag is set; otherwise a matching common part
            // is left untouched.
            if (LoadBuildingSpineAssets)
            {
                for (int i = 0, count = part.spineAssets.Count; i < count; i++)
                {
                    var asset = part.spineAssets[i];
                    var skeletonData =
                        MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAsset<SkeletonDataAsset>(BundleName,
                            asset.skeletonDataAssetPath);

                    if(skeletonData == null)
                    {
                        if (ResourceManager.GetGeneralSettings().DebugMode2)
                            UnityEngine.Debug.LogError("Cant find skeletonDataAsset: " + asset.skeletonDataAssetPath + " in bundle: " + BundleName);
                        continue;
                    }
                    foreach (var skeletonAn in asset.skeletonAnimations)
                    {
                        skeletonAn.animController.skeletonDataAsset = skeletonData;
                        skeletonAn.animController.AnimationName = skeletonAn.animationName;
                        skeletonAn.animController.initialSkinName = skeletonAn.initialSkin;
                        skeletonAn.animController.loop = skeletonAn.loop;
                        skeletonAn.animController.timeScale = skeletonAn.timeScale;
                        // All settings are written before Initialize(true) so the controller is
                        // rebuilt with the new skeleton data and animation values.
                        skeletonAn.animController.Initialize(true);
                    }
                }
            }
        }

        foreach (var locationAsset in _locationAssets)
        {
            // Each asset is handled in its own try, so a NullReferenceException from one is
            // logged, the rest are still processed and the task still completes.
            try
            {
                Object asset;

                switch (locationAsset.GetLoadAssetType())
                {
                    case BaseLocationAsset.LoadAssetType.GameObject:
                        asset = MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAsset<GameObject>(BundleName, locationAsset.GetFullPath());
                        break;
                    case BaseLocationAsset.LoadAssetType.Material:
                        asset = MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAsset<Material>(BundleName, locationAsset.GetFullPath());
                        break;
                    case BaseLocationAsset.LoadAssetType.Sprite:
                        {
                            // Only sprite-mask assets are resolved from a sprite atlas; any other
                            // sprite-type asset, a missing atlas or a missing sprite reaches
                            // continue, which moves to the next asset without calling PutObject.
                            if (locationAsset is LocationSpriteMaskAsset)
                            {
                                var locSlotSpriteAsset = locationAsset as LocationSpriteMaskAsset;
                                var atlas =
                                    MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAsset<SpriteAssetData>(BundleName, locationAsset.GetFullPath());
                                if (atlas == null)
                                    continue;
                                var sprite = atlas.GetSprite(locSlotSpriteAsset.spriteName);

                                if (sprite == null)
                                    continue;

                                asset = sprite;
                            }
                            else
                            {
                                continue;
                            }
                            break;
                        }
                    case BaseLocationAsset.LoadAssetType.SkeletonDataAsset:
                        // Skeleton data assets get null through PutObject instead of a bundle
                        // lookup.
                        asset = null;
                        break;
                    default:
                        asset = MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAsset<Object>(BundleName, locationAsset.GetFullPath());
                        break;
                }

                locationAsset.PutObject(asset);
            }
            catch (System.NullReferenceException ex)
            {
                Debug.LogError(ex);
            }
        }
        IsCompleted = true;
    }
}
