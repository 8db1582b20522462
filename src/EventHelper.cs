/*
 * Null-checked invocation helpers for C# delegates and UnityEvent/UnityAction types, so callers
 * can fire optional callbacks without their own null test. The SafeCallAndRemove variants make a
 * callback one-shot: they invoke it, log any exception instead of rethrowing it, and clear the
 * caller's field.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using Object = UnityEngine.Object;


public static class EventHelper
{
	public static void SafeCall(Action action)
	{
		if (action != null)
			action();
	}


	public static void SafeCall<T>(Action<T> action, T param)
	{
		if (action != null)
			action(param);
	}


	public static void SafeCall(UnityEvent action)
	{
		if (action != null)
			action.Invoke();
	}


	public static void SafeCall<T>(UnityEvent<T> action, T param)
	{
		if (action != null)
			action.Invoke(param);
	}


	public static void SafeCall<T1, T2>(UnityEvent<T1, T2> action, T1 param1, T2 param2)
	{
		if (action != null)
			action.Invoke(param1, param2);
	}


	public static void SafeCall(UnityAction action)
	{
		if (action != null)
			action();
	}


	public static void SafeCall<T>(UnityAction<T> action, T param)
	{
		if (action != null)
			action(param);
	}


	public static void SafeCall<T1, T2>(UnityAction<T1, T2> action, T1 param1, T2 param2)
	{
		if (action != null)
			action(param1, param2);
	}


	public static void SafeCallAndRemove(ref Action callback)
	{
		if (callback == null)
			return;
		// The finally block clears the caller's variable even when the callback throws, and a
		// handler that re-subscribes to the same field during the call is wiped as well.
		try
		{
			callback();
		}
		catch (Exception exception)
		{
			Debug.LogException(exception);
		}
		finally
		{
			callback = null;
		}
	}


	public static void SafeCallAndRemove<T>(ref Action<T> callback, T arg)
	{
		if (callback == null)
			return;
		try
		{
			callback(arg);
		}
		catch (Exception exception)
		{
			Debug.LogException(exception);
		}
		finally
		{
			callback = null;
		}
	}
}
