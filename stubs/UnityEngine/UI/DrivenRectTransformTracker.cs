// Stand-in for UnityEngine.DrivenRectTransformTracker and DrivenTransformProperties: a layout's note
// of the RectTransform values it drives (the editor's lock; nothing to do here).
namespace UnityEngine
{
    [System.Flags]
    public enum DrivenTransformProperties { None = 0, AnchoredPositionX = 2, AnchoredPositionY = 4, AnchoredPosition = 6, AnchorMinX = 256, AnchorMinY = 512, AnchorMaxX = 1024, AnchorMaxY = 2048, Anchors = 3840, SizeDeltaX = 4096, SizeDeltaY = 8192, SizeDelta = 12288 }

    public struct DrivenRectTransformTracker
    {
        public void Add(Object driver, RectTransform rectTransform, DrivenTransformProperties drivenProperties) { }
    }
}
