using UnityEngine;

/// <summary>
/// Lays its active children out in one row, centred, with spacing between them; each child takes
/// the width of its rect. RebuildLayout is called after children are added or removed.
/// </summary>
public class UIAdvancedLayoutGroup : MonoBehaviour
{
    public float spacing;

    public void RebuildLayout()
    {
        float width = 0f;
        int count = 0;
        foreach (Transform child in transform)
        {
            if (!child.gameObject.activeSelf)
                continue;
            width += Width(child);
            count++;
        }
        if (count == 0)
            return;

        width += spacing * (count - 1);
        float x = -width / 2f;
        foreach (Transform child in transform)
        {
            if (!child.gameObject.activeSelf)
                continue;
            var w = Width(child);
            var rect = child as RectTransform;
            var position = new Vector2(x + w / 2f, 0f);
            if (rect != null)
                rect.anchoredPosition = position;
            else
                child.localPosition = position;
            x += w + spacing;
        }
    }

    /// <summary>
    /// Destroys every child.
    /// </summary>
    public void Clear()
    {
        foreach (Transform child in transform)
            Destroy(child.gameObject);
    }

    private static float Width(Transform child)
    {
        var rect = child as RectTransform;
        return rect != null ? rect.rect.width * rect.localScale.x : 0f;
    }
}
