/*
 * Lets other components react when OnLogoFinish is called.
 */
using UnityEngine;
using UnityEngine.Events;

public class LogoManager : MonoBehaviour
{
    public UnityEvent onLogoFinish = new UnityEvent();

    public void OnLogoFinish()
    {
        onLogoFinish?.Invoke();
    }
}
