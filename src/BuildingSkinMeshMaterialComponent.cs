/*
 * Puts material on the target skinned mesh when this skin is selected; deselecting leaves the
 * material as it is. ForceSetSkin only calls OnComplete and keeps the object's active state, while
 * SetSkin also toggles it through the base class.
 */
using UnityEngine;

public class BuildingSkinMeshMaterialComponent : BuildingSkinComponent
{
    public Material material;
    public SkinnedMeshRenderer targetSkinnedMeshRenderer;

    public override void ForceSetSkin(bool value)
    {
        if (value)
        {
            targetSkinnedMeshRenderer.material = material;
        }
        OnComplete();
    }

    public override void SetSkin(bool value, BuildingTransitionType type = BuildingTransitionType.None)
    {
        if (value)
        {
            targetSkinnedMeshRenderer.material = material;
        }
        base.SetSkin(value, type);
    }
}
