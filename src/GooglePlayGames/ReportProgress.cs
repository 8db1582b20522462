/*
 * Internal delegate that reports a progress value for an id as a double, with a bool result
 * callback.
 */
using System;
using GooglePlayGames.BasicApi;
using GooglePlayGames.Native;
using UnityEngine;
using GooglePlayGames.Native.PInvoke;

namespace GooglePlayGames
{
	internal delegate void ReportProgress(string id, double progress, Action<bool> callback);
}
