/*
 * Feeds a circle's screen position and radius to the target image's material every frame once
 * delay seconds have passed, and raises onComplete a single time. The circle follows circleRect,
 * and its width is scaled by the main UI canvas's scaleFactor.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class FUECircleMask : MonoBehaviour {
    public Image targetImage;
    public RectTransform circleRect;

    private Canvas _cachedCanvas;

    public UnityEvent onComplete;

    public float delay = 0f;
    private float time = 0f;
    private bool _completed = false;

    private void Start() {
        _cachedCanvas = UIMainController.Instance.GetComponent<Canvas>();
    }

    private void Update() {
        if(time >= delay) {
            // With a null camera, the world position's x and y are used directly, which matches
            // screen pixels on an overlay canvas.
            var uiPos = RectTransformUtility.WorldToScreenPoint(null, circleRect.position);
            var uiX = uiPos.x;
            var uiY = uiPos.y;
            // Half the rect width in screen pixels; for example, width 200 at scaleFactor 1.5
            // gives radius 150.
            var radius = circleRect.rect.width * _cachedCanvas.scaleFactor * 0.5f;

            targetImage.material.SetFloat("_CircleCenterX", uiX);
            targetImage.material.SetFloat("_CircleCenterY", uiY);
            targetImage.material.SetFloat("_CircleRadius", radius);
    
            // Once the delay has passed this block runs every frame, but onComplete fires only
            // the first time.
            if(!_completed) {
                _completed = true;
                EventHelper.SafeCall(onComplete);
            }
        }
        // Time is added after the check, so delay 0 takes effect on the very first frame.
        time += Time.deltaTime;
    }
}
