/*
 * Platform identifiers stored in a single byte, with Undefined at zero.
 */
using UnityEngine;

namespace GS.Models
{
	public enum Platform : byte
	{
		Undefined,
		Android,
		IOS,
		WebGL,
	}
}
