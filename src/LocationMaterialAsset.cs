/*
 * Location asset that assigns a material from a bundle to a mesh renderer; it always asks to be
 * loaded and finds the asset by materialPath alone.
 */
using System;
using Assets.Scripts.Quests;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class LocationMaterialAsset : BaseLocationAsset
{
    public string materialPath;
    public string materialName;

    public MeshRenderer meshRenderer;

    public override bool NeedLoad()
    {
        return true;
    }

    public override void PutObject(UnityEngine.Object materialAsset)
    {
        var material = materialAsset as Material;
        // An object that is not a Material becomes null here.
        meshRenderer.sharedMaterial = material;
    }

    public override string GetFullPath()
    {
        return materialPath;
    }

    public override LoadAssetType GetLoadAssetType()
    {
        return LoadAssetType.Material;
    }

    /// <summary>
    /// Clearing leaves the assigned material in place.
    /// </summary>
    public override void ClearObject()
    {
    }
}
