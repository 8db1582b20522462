using System;
using UnityEngine;

/// <summary>
/// Child items that building skins move about while they appear.
/// </summary>
public class BuildingChildItems
{
    /// <summary>
    /// One child moved from startPosition to endPosition (local) while the skin's tween runs for
    /// time seconds; it shows itself once its delay has passed.
    /// </summary>
    [Serializable]
    public class ChildMoveItem
    {
        public GameObject child;
        public Vector3 startPosition;
        public Vector3 endPosition;
        public float delay;
        public float duration = 1f;

        public void Move(float time, float deltaTime, bool show)
        {
            float t = duration > 0 ? Mathf.Clamp01((time - delay) / duration) : 1f;
            if (time >= delay && show)
                SetActive(true);
            child.transform.localPosition = Vector3.Lerp(startPosition, endPosition, t);
        }

        public void SetStartPosition()
        {
            child.transform.localPosition = startPosition;
        }

        public void SetEndPosition()
        {
            child.transform.localPosition = endPosition;
        }

        public void SetActive(bool state)
        {
            child.SetActive(state);
        }
    }
}
