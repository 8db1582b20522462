/*
 * Animates childItems by tweening an elapsed time from 0 to duration and passing each step's
 * change to every child's Move. Showing activates the object, optionally resets the children to
 * their start positions, and snaps them to their end positions when the tween completes. Hiding
 * resets them to their start positions and deactivates them without any tween. childCount is
 * refreshed from childItems on every SetSkin call, and the helper loops use it.
 */
using DG.Tweening;
using UnityEngine;

public class BuildingSkinMoveChildItem : BuildingSkinChildItem
{
    public float duration;
    public float delay;
    public Ease ease;
    public MovementType movementType;
    private float time;

    public BuildingChildItems.ChildMoveItem[] childItems;

    protected bool _value;

    public override void SetSkin(bool value, BuildingTransitionType type = BuildingTransitionType.None)
    {
        _value = value;

        childCount = childItems.Length;

        if (_value)
        {
            // Restarted at zero so the deltas of the new tween begin from the start.
            time = 0;
            gameObject.SetActive(true);
            if (movementType == MovementType.FromInitialPosition)
            {
                SetChildsStartPosition();
            }
            // duration is both the end value and the length, so time counts seconds. Each step
            // sends the new time and the change since the last step, for example 0.2 to 0.25 gives
            // 0.05.
            tween = DOTween.To(() => time, (x) => { var deltaTime = time; time = x; OnTimeChange(time - deltaTime); }, duration, duration);
            tween.SetEase(ease);
            tween.OnComplete(OnComplete);
            tween.Play();
        }
        else
        {
            SetChildsStartPosition();
            SetChildsActive(false);
        }
    }

    public override void OnComplete()
    {
        gameObject.SetActive(_value);
        // Snapping to the end positions removes any rounding left over from the summed deltas.
        SetChildsEndPosition();
    }

    void OnTimeChange(float deltaTime)
    {
        for (int i = 0; i < childCount; i++)
        {
            var child = childItems[i];
            child.Move(time, deltaTime, true);
        }
    }

    void SetChildsStartPosition()
    {
        for (int i = 0; i < childCount; i++)
        {
            var child = childItems[i];
            child.SetStartPosition();
        }
    }

    void SetChildsEndPosition()
    {
        for (int i = 0; i < childCount; i++)
        {
            var child = childItems[i];
            child.SetEndPosition();
        }
    }

    void SetChildsActive(bool state)
    {
        for (int i = 0; i < childCount; i++)
        {
            var child = childItems[i];
            child.SetActive(state);
        }
    }
}
