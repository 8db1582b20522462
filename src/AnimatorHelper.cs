/*
 * Forwards each call of OnEventInvoke to every listener registered on onEventInvoke.
 */
using UnityEngine;
using UnityEngine.Events;

public class AnimatorHelper : MonoBehaviour
{
    public UnityEvent onEventInvoke = new UnityEvent();
    public void OnEventInvoke()
    {
        onEventInvoke.Invoke();
    }
}
