/*
 * Every frame, writes rectangleRect's screen-space centre and its size, scaled by the main UI
 * canvas's scaleFactor, into four float properties of the target image's material. There is no
 * delay and no completion event.
 */
using UnityEngine;
using UnityEngine.UI;

public class FUERectangleMask : MonoBehaviour {
    public Image targetImage;
    public RectTransform rectangleRect;

    private Canvas _cachedCanvas;

    private void Start() {
        _cachedCanvas = UIMainController.Instance.GetComponent<Canvas>();
    }

    private void Update() {
        var uiPos = RectTransformUtility.WorldToScreenPoint(null, rectangleRect.position);
        var uiX = uiPos.x;
        var uiY = uiPos.y;
        // For example, a 300×100 rect at scaleFactor 2 gives 600×200 pixels.
        var width = rectangleRect.rect.width * _cachedCanvas.scaleFactor;
        var height = rectangleRect.rect.height * _cachedCanvas.scaleFactor;

        targetImage.material.SetFloat("_RectangleCenterX", uiX);
        targetImage.material.SetFloat("_RectangleCenterY", uiY);
        targetImage.material.SetFloat("_RectangleWidth", width);
        targetImage.material.SetFloat("_RectangleHeight", height);
    }
}
