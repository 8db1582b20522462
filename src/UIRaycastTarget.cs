/*
 * An invisible Graphic used as a raycast target: it emits no mesh, and its filter accepts a point
 * only while enabled and when the point converts into the rect's local space. In the editor it
 * draws lines in its color between every pair of its corners.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIRaycastTarget : Graphic, ICanvasRaycastFilter
{
    public bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera)
    {
        if (!enabled) return false;
        var local = Vector2.zero;
        if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, screenPoint, eventCamera, out local))
            return false;
        return true;
    }

    protected override void OnPopulateMesh(VertexHelper vh)
    {
        // Clearing the helper leaves nothing to render while the Graphic still takes part in
        // raycasting.
        vh.Clear();
    }

    private void OnDrawGizmos()
    {
        if (!enabled) return;
        var corners = new Vector3[4];
        rectTransform.GetWorldCorners(corners);
        var originalColor = Gizmos.color;
        Gizmos.color = color;
        // The six pairs of the four corners include both diagonals.
        for (var i = 0; i < 4; i++)
        {
            for (var j = i + 1; j < 4; j++)
            {
                var screenI = RectTransformUtility.WorldToScreenPoint(Camera.main, corners[i]);
                var screenJ = RectTransformUtility.WorldToScreenPoint(Camera.main, corners[j]);
                Gizmos.DrawLine(screenI, screenJ);
            }
        }

        Gizmos.color = originalColor;
    }
}
