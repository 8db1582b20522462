/*
 * Log severity levels numbered in even steps, from Error at 0 to Exception at 8.
 */
using UnityEngine;

namespace LogSystem
{
	public enum LogType
	{
		Error = 0,
		Assert = 2,
		Warning = 4,
		Log = 6,
		Exception = 8,
	}
}
