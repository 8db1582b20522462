/*
 * Filters console output by category: each log method asks a lazily loaded settings asset whether
 * the DebugLogType should be logged and, if so, prefixes the text.
 */
using UnityEngine;


public static class DebugHelper
{
	static DebugLogSettings logSettings;


	public static DebugLogSettings LogSettings
	{
		get
		{
			// If the asset is missing, the field stays null, so the load is retried on every call
			// and messages are dropped.
			if (logSettings == null)
				logSettings = ResourceManager.GetResource<DebugLogSettings>("DebugLogSettings");
			return logSettings;
		}
	}


	public static void Log(string text, DebugLogType type)
	{
		if (LogSettings != null && LogSettings.IsNeedLog(type))
			Debug.Log(string.Format("{0} {1}", LogSettings.GetPrefix(type), text));
	}


	public static void LogWarning(string text, DebugLogType type)
	{
		if (LogSettings != null && LogSettings.IsNeedLog(type))
			Debug.LogWarning(string.Format("{0} {1}", LogSettings.GetPrefix(type), text));
	}


	public static void LogError(string text, DebugLogType type)
	{ 
		if (LogSettings != null && LogSettings.IsNeedLog(type))
			Debug.LogError(string.Format("{0} {1}", LogSettings.GetPrefix(type), text));
	}
}
