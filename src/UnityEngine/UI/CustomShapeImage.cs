using UnityEngine;

namespace UnityEngine.UI
{
    /// <summary>
    /// Image whose raycast area is decided by a shape test in the subclass. isRaycasting keeps the
    /// result of the last test.
    /// </summary>
    public class CustomShapeImage : Image
    {
        protected bool isRaycasting = true;

        public override bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera)
        {
            isRaycasting = base.IsRaycastLocationValid(screenPoint, eventCamera);
            return isRaycasting;
        }
    }
}
