/*
 * Image that lets input through a rectangle. IsRaycastLocationValid rejects points inside
 * borderRect, so clicks there reach what lies underneath.
 */
using UnityEngine;

namespace UnityEngine.UI
{
    public class CutOutImage : CustomShapeImage
    {
        private Rect borderRect;

        public void SetTargetRect(Rect border)
        {
            // Expects the rectangle in this image's local space.
            borderRect = border;
        }

        public override bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera)
        {
            Vector2 localPos;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, screenPoint, eventCamera, out localPos);
            // The screen point is turned into local coordinates, and the result is kept in
            // isRaycasting as well as returned.
            isRaycasting = !borderRect.Contains(localPos);
            return isRaycasting;
        }
    }
}
