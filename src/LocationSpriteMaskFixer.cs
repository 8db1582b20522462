/*
 * Each time the object is enabled, gives the SpriteMask on it the same sprite as its
 * SpriteRenderer, so the mask follows the shown sprite. Both components are found lazily and
 * looked up again if the cached one is missing or destroyed.
 */
using UnityEngine;

public class LocationSpriteMaskFixer : MonoBehaviour
{
    protected SpriteRenderer spriteRenderer;
    protected SpriteMask mask;

    public SpriteRenderer SpriteRenderer
    {
        get
        {
            if (!spriteRenderer)
            {
                spriteRenderer = GetComponent<SpriteRenderer>();
            }
            return spriteRenderer;
        }
    }

    public SpriteMask Mask
    {
        get
        {
            if (!mask)
            {
                mask = GetComponent<SpriteMask>();
            }
            return mask;
        }
    }

    public void OnEnable()
    {
        // Nothing is copied unless both components are present on this object.
        if (Mask && SpriteRenderer)
        {
            Mask.sprite = SpriteRenderer.sprite;
        }
    }
}
