using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Runs delayed calls and coroutines for code that is not a MonoBehaviour (or whose object may be
/// switched off meanwhile). It lives across scene loads.
/// </summary>
public class InvokeHelper : MonoSingleton<InvokeHelper>
{
    protected override void Init()
    {
        base.Init();
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Calls action after delay seconds of game time; a zero delay waits for the next frame.
    /// </summary>
    public static Coroutine Invoke(Action action, float delay)
    {
        return Instance.StartCoroutine(Instance.InvokeDelayed(action, delay));
    }

    public static Coroutine Invoke(IEnumerator routine)
    {
        return Instance.StartCoroutine(routine);
    }

    private IEnumerator InvokeDelayed(Action action, float delay)
    {
        if (delay > 0f)
            yield return new WaitForSeconds(delay);
        else
            yield return null;
        if (action != null)
            action();
    }
}
