using System;

/// <summary>
/// Calls a delegate only when it is set (a null event or callback is a no-op), written as a call
/// on the delegate itself: OnSendStart.SafeCall(this).
/// </summary>
public static class ActionExtensions
{
    public static void SafeCall(this Action action)
    {
        EventHelper.SafeCall(action);
    }

    public static void SafeCall<T>(this Action<T> action, T param)
    {
        EventHelper.SafeCall(action, param);
    }
}
