/*
 * Stopwatch helpers: StartNewStopwatch starts timing only when DebugMode2 is on and otherwise
 * returns a stopped watch, and the extensions read elapsed milliseconds while restarting, stopping
 * or resetting.
 */
using System.Diagnostics;
using UnityEngine;

//Чекать время потраченное на загрузку, например
public static class DiagnosticsHelper
{
	public static Stopwatch StartNewStopwatch()
	{
		if (ResourceManager.GetGeneralSettings().DebugMode2)
			return Stopwatch.StartNew();

		return new Stopwatch();
	}

	public static void Restart( this Stopwatch sw )
	{
		sw.Reset();
		sw.Start();
	}

	/// <summary>
	/// The value is read before the reset, so it covers the interval up to this call.
	/// </summary>
	public static long GetElapsedMsAndRestart( this Stopwatch sw )
	{
		var ret = sw.ElapsedMilliseconds;
		sw.Reset();
		sw.Start();
		return ret;
	}

	public static long GetElapsedMsAndStop( this Stopwatch sw )
	{
		sw.Stop();
		return sw.ElapsedMilliseconds;
	}

	public static long GetElapsedMsAndReset( this Stopwatch sw ) {
		var ret = sw.ElapsedMilliseconds;
		sw.Reset();
		return ret;
	}
}
