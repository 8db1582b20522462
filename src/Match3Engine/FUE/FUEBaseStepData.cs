/*
 * Serialized settings common to every tutorial step: the popup text key, popup positions and mask
 * look. GetScale turns the on-screen size of one board cell into a factor relative to a 135-unit
 * reference cell.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine.FUE
{
    [System.Serializable]
    public abstract class FUEBaseStepData
    {
        public string popupTextKey;
        public List<Vector2> popupShownPositions;
        public Vector2 popupHidePositions;
        public FUEMaskProperties maskProperties;

        private const float SLOT_SIZE = 135;

        public virtual float GetScale()
        {
            // Screen distance between the origin and a point one slot offset along every axis
            // stands in for the cell size.
            var p0 = FieldCamera.WorldToScreenPoint(Vector3.one * FieldAssistant.main.slotIterativeOffsetX);
            var p1 = FieldCamera.WorldToScreenPoint(Vector3.zero);
            var localDist = Vector3.Distance(p0, p1);

            var canvasSize = (UIMainController.Instance.transform as RectTransform).sizeDelta;
            // Screen pixels are turned into canvas units with the horizontal ratio only. For
            // example, a 200 px distance with canvas width equal to screen width gives 200 / 135 ≈
            // 1.48.
            var normCanvasSize = new Vector2(canvasSize.x / Screen.width, canvasSize.y / Screen.height);
            var minCanvasSide = normCanvasSize.x;

            var result = localDist * minCanvasSide / SLOT_SIZE;
            return result;
        }
    }
}
