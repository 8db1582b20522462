/*
 * Component, running in edit mode too, that feeds mask texture, position, size, pivot, scale,
 * opacity, additive and flip values into the mask Image's material; Awake can first load the
 * texture from an asset bundle and apply the values at once.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class UIImageMaskController : MonoBehaviour
{
    public Image mask;

    [Space(5f)] public Texture2D texture;

    public Vector2 position;
    public Vector2 size;
    public Vector2 pivot;
    public Vector2 scale;

    public float opacity;
    public float additive;

    public bool flipXY;
    public bool mirrorX;
    public bool mirrorY;

    [Space(5f)] public bool ApplyOnAwake;
    public bool PreloadFromBundle;
    Material originalMaterial;

    public string BundleName;
    public string TexturePath;

    void Awake()
    {
        // Bundle loading is skipped when no loader instance exists, leaving the assigned texture.
        if (PreloadFromBundle && MonoSingleton<AssetBundlesLoader>.HasInstance)
        {
            texture = MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAsset<Texture2D>(BundleName, TexturePath);
        }

        if (ApplyOnAwake)
        {
            ApplyParams();
        }
    }

    public bool CheckMask(string maskName)
    {
        // Compares only by texture name.
        return texture.name == maskName;
    }

    public void ApplyParams()
    {
        mask.material.SetTexture("_MaskTex", texture);

        mask.material.SetFloat("_MaskCenterX", position.x);
        mask.material.SetFloat("_MaskCenterY", position.y);

        mask.material.SetFloat("_MaskSizeX", size.x);
        mask.material.SetFloat("_MaskSizeY", size.y);

        mask.material.SetFloat("_MaskPivotX", pivot.x);
        mask.material.SetFloat("_MaskPivotY", pivot.y);

        // Mirroring negates the scale: scale.x 2 with mirrorX sends -2.
        mask.material.SetFloat("_MaskScaleX", !mirrorX ? scale.x : -scale.x);
        mask.material.SetFloat("_MaskScaleY", !mirrorY ? scale.y : -scale.y);

        mask.material.SetFloat("_MaskOpacity", opacity);
        mask.material.SetFloat("_MaskAdditive", additive);

        // The shader gets the flag as a float, 1 or 0.
        mask.material.SetFloat("_FlipXY", flipXY ? 1 : 0);
    }
}
