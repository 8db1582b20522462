/*
 * Each late frame scales the object uniformly by the camera's orthographic size, floored at
 * minSize, times multiplier: size 8 gives 1.6.
 */
using UnityEngine;

namespace Match3Engine
{
    public class BackgroundScaler : MonoBehaviour
    {
        public Camera targetCamera;
        public float minSize = 5;
        public float multiplier = 0.2f;
        
        void LateUpdate()
        {
            transform.localScale = Vector3.one * Mathf.Max(minSize, targetCamera.orthographicSize) * multiplier;
        }
    }
}
