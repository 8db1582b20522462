/*
 * Location asset that stores Spine animation settings: animation name, loop and time scale.
 * FillFieldsBySpriteRenderer copies them from a renderer and FillSpriteRendererFields writes them
 * back, and both act only on SkeletonAnimation. When the loader supplies the SkeletonDataAsset
 * found at atlasPath, PutObject assigns it to the SkeletonRenderer already on the GameObject,
 * reapplies the settings and rebuilds the skeleton.
 */
using System;
using Spine.Unity;
using UnityEngine;

public class LocationSpineRendererAsset : BaseLocationAsset
{
    public string atlasPath;

    public string animationName;

    public string initialSkin;

    public bool loop;

    public float timeScale;

    private SkeletonRenderer _skeletonRenderer;

    public LocationSpineRendererAsset()
    {
    }

    public void FillFieldsBySpriteRenderer(SkeletonRenderer sr)
    {
        if (sr is SkeletonAnimation)
        {
            this.animationName = (sr as SkeletonAnimation).AnimationName;
            this.loop = (sr as SkeletonAnimation).loop;
            this.timeScale = (sr as SkeletonAnimation).timeScale;

            // An empty name is logged with the GameObject as context, but the empty value is still
            // stored.
            if (String.IsNullOrEmpty(animationName))
            {
                Debug.LogError("SkeletonAnimation animationName is empty: " + sr.gameObject.name, sr.gameObject);
            }
        }
    }

    public void FillSpriteRendererFields(SkeletonRenderer sr)
    {
        if (sr is SkeletonAnimation)
        {
            (sr as SkeletonAnimation).AnimationName = this.animationName;
            (sr as SkeletonAnimation).loop = this.loop;
            (sr as SkeletonAnimation).timeScale = this.timeScale;
        }
    }

    public override bool NeedLoad()
    {
        return true;
    }

    public override void PutObject(UnityEngine.Object sdaAsset)
    {
        var skeletonDataAsset = sdaAsset as SkeletonDataAsset;
        // A wrong asset type or a missing renderer makes this do nothing; unlike the sprite
        // assets, no component is added.
        if (skeletonDataAsset == null) return;

        var existingSkeletonRenderer = this.gameObject.GetComponent<SkeletonRenderer>();
        if (existingSkeletonRenderer == null) return;

        existingSkeletonRenderer.skeletonDataAsset = skeletonDataAsset;
        // Settings are applied before Initialize(true), so the rebuild starts from the new data
        // and the stored animation values.
        this.FillSpriteRendererFields(existingSkeletonRenderer);

        existingSkeletonRenderer.Initialize(true);
    }

    public override string GetFullPath()
    {
        return this.atlasPath;
    }

    public override BaseLocationAsset.LoadAssetType GetLoadAssetType()
    {
        return LoadAssetType.SkeletonDataAsset;
    }

    /// <summary>
    /// Nothing is removed; the SkeletonRenderer and its data stay on the object.
    /// </summary>
    public override void ClearObject()
    {
    }
}
