/*
 * Static shortcuts that run an action after the current update or after a delay in seconds,
 * through coroutines on the singleton instance.
 */
using System;
using UnityEngine;
using Assets.Scripts.Utilities;

public class DelayController : SimpleMonoSingleton<DelayController>
{
    public static Coroutine AfterUpdate(Action action)
    {
        return Extensions.AfterUpdate(Instance, action);
    }

    public static Coroutine After(float seconds, Action action)
    {
        return Extensions.After(Instance, seconds, action);
    }
}
