/*
 * Base for interactive MonoBehaviours that turns pointer events into click and long-press
 * callbacks. A pointer-down records its time and, when handlePressEvent is set, starts a coroutine
 * that reports the press every frame for 1.15 seconds and then raises OnBreakPress. A pointer-up
 * stops that coroutine early and raises OnBreakPress itself. A click is reported only when not
 * dragging and within maxClickDuration of the last pointer-down, and pointer-downs and press ticks
 * are ignored while more than one touch is active.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

public abstract class BaseInteractableGameobject : MonoBehaviour, IPointerEventsHandler
{
    public bool handlePressEvent;

    public float maxClickDuration = 0.5f;
    public float maxPressDuration = 2f;

    private float _lastPointerDownTime;

    private float _pressStartTime;

    PointerEventData _pressPointerData;
    IEnumerator _pressCoroutine;

    public abstract void EnableInteract();

    public abstract void DisableInteract();

    public virtual void OnClick(PointerEventData eventData)
    {
    }

    public virtual void OnPress(PointerEventData eventData, float pressDuration)
    {
    }

    public virtual void OnBreakPress(PointerEventData eventData, float pressDuration)
    {
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (!eventData.dragging)
        {
            var elapsedTime = Time.time - _lastPointerDownTime;
            // With the default 0.5, a pointer-down at 10.0 and a click at 10.3 gives 0.3 and calls
            // OnClick; a click at 10.6 is dropped.
            if (elapsedTime < maxClickDuration)
            {
                OnClick(eventData);
            }
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
    }

    public void OnDrag(PointerEventData eventData)
    {
    }

    public void OnEndDrag(PointerEventData eventData)
    {
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // A second finger leaves the recorded down time and any running press untouched.
        if (IsMultiTouch()) return;

        _lastPointerDownTime = Time.time;

        if (handlePressEvent)
        {
            StartPress(eventData);
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (handlePressEvent)
        {
            BreakPress();
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
    }

    public void OnPointerExit(PointerEventData eventData)
    {
    }

    public void OnPointerPress(PointerEventData eventData)
    {
        if (IsMultiTouch()) return;

        // The duration passed on is the time since StartPress.
        OnPress(eventData, Time.time - _pressStartTime);
    }

    private void StartPress(PointerEventData eventData)
    {
        _pressPointerData = eventData;
        _pressStartTime = Time.time;
        // This calls the private iterator overload OnPress(), not the virtual OnPress with two
        // arguments.
        _pressCoroutine = OnPress();
        StartCoroutine(_pressCoroutine);
    }

    private void BreakPress()
    {
        // A press that already ran out has its coroutine reference cleared, so OnBreakPress is
        // raised once per press.
        if (_pressCoroutine != null)
        {
            StopCoroutine(_pressCoroutine);
            _pressCoroutine = null;
            OnBreakPress(_pressPointerData, Time.time - _pressStartTime);
        }
    }

    IEnumerator OnPress()
    {
        while (Time.time < _pressStartTime + 1.15f)
        {
            // Yielding first means the first press tick comes a frame after the pointer-down.
            yield return null;
            OnPointerPress(_pressPointerData);
        }
        // Cleared before OnBreakPress so a later pointer-up finds no coroutine and does not raise
        // it a second time.
        _pressCoroutine = null;
        OnBreakPress(_pressPointerData, Time.time - _pressStartTime);
    }

    bool IsMultiTouch()
    {
        return Input.touchCount > 1;
    }
}
