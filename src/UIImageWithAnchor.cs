/*
 * Sets the Image's sprite at native size and moves the anchored position by the negative pivot so
 * the pivot lands on the anchor; ignoreX or ignoreY keeps that coordinate.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class UIImageWithAnchor : MonoBehaviour
{
    public void SetSprite(Sprite sprite)
    {
        var image = GetComponent<Image>();

        image.sprite = sprite;
        image.SetNativeSize();

        var rt = transform as RectTransform;

        // E.g. 200 pixels per unit and pivot x 40 give scale 0.5 and x −20, or +20 when
        // localScale.x is negative.
        var scale = 100.0f / sprite.pixelsPerUnit;

        var x = ignoreX ? rt.anchoredPosition.x : -Mathf.Sign(rt.localScale.x) * sprite.pivot.x * scale;
        var y = ignoreY ? rt.anchoredPosition.y : -Mathf.Sign(rt.localScale.y) * sprite.pivot.y * scale;

        rt.anchoredPosition = new Vector2(x, y);
    }
    
    public bool ignoreX;
    public bool ignoreY;
}
