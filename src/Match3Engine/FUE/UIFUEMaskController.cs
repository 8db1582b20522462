/*
 * Drives the tutorial mask from two images. innerImage shapes the highlighted hole, and outImage
 * covers the rest of the screen but lets input through inside the hole's rectangle. SetProperties
 * applies maskProperties to innerImage, takes its world corners and converts them into outImage
 * space. UpdateImage then rebuilds the outer mesh and passes the hole rectangle to outImage. Any
 * vertex change on innerImage, such as a scale tween, calls UpdateImage through the registered
 * callback.
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.Events;

namespace Match3Engine.FUE
{
    [System.Serializable]
    public class UIFUEMaskController : MonoBehaviour
    {
        public Image innerImage;
        public CutOutImage outImage;
        public UIFueMesh outImageMesh;
        public FUEMaskProperties maskProperties;

        private Vector3 offset;

        [HideInInspector]
        public UnityEvent onDestroyEvent;

        private void OnEnable()
        {
            innerImage.RegisterDirtyVerticesCallback(UpdateImage);
            // The main canvas anchored position, read on enable, is the offset subtracted from
            // every corner in ConvertPoint.
            offset = (UIMainController.Instance.transform as RectTransform).anchoredPosition;
        }

        private void OnDisable()
        {
            innerImage.UnregisterDirtyVerticesCallback(UpdateImage);
        }

        private void OnDestroy()
        {
            onDestroyEvent?.Invoke();
        }

        public void UpdateImage()
        {
            outImageMesh.UpdateImage();
            // Corner 0 is bottom-left and corner 2 top-right, so the rect spans the hole from its
            // bottom-left corner.
            outImage.SetTargetRect(new Rect(outImageMesh.corners[0], (Vector2)(outImageMesh.corners[2] - outImageMesh.corners[0])));
        }

        public void SetProperties()
        {
            innerImage.sprite = maskProperties.sprite;
            innerImage.rectTransform.localScale = maskProperties.scale;
            innerImage.rectTransform.position = maskProperties.position;
            innerImage.rectTransform.pivot = maskProperties.pivot;

            // With flipXY, width and height are swapped and the image is then turned 90 degrees.
            if (maskProperties.flipXY)
                RectTransformUtility.FlipLayoutAxes(innerImage.rectTransform, true, false);

            innerImage.rectTransform.eulerAngles = !maskProperties.flipXY ? Vector3.zero : new Vector3(0, 0, 90);

            bool isSliced = maskProperties.slice != Vector4.zero;
            innerImage.type = !isSliced ? Image.Type.Simple : Image.Type.Sliced;
            innerImage.rectTransform.sizeDelta = maskProperties.size;
            innerImage.preserveAspect = false;
            // Mirroring negates the scale on that axis, e.g. scale (1,1) with mirrorX gives
            // (-1,1).
            innerImage.rectTransform.localScale = new Vector2(
                !maskProperties.mirrorX ? maskProperties.scale.x : -maskProperties.scale.x, 
                !maskProperties.mirrorY ? maskProperties.scale.y : -maskProperties.scale.y);

            Vector3[] corners = new Vector3[4];
            innerImage.rectTransform.GetWorldCorners(corners);
            outImageMesh.corners = ConvertPoints(corners);

            UpdateImage();
        }

        Vector3 ConvertPoint(Vector3 point)
        {
            // E.g. point (500,300), offset zero and lossy x scale 0.5 give (1000,600). Only the x
            // scale is used for both axes.
            return (point - offset) / outImage.transform.lossyScale.x;
        }

        Vector3[] ConvertPoints(Vector3[] points)
        {
            // Converts the array in place and returns the same array.
            for (int i = 0; i < points.Length; i++)
                points[i] = ConvertPoint(points[i]);

            return points;
        }
    }
}
