/*
 * Masking modes numbered 0 to 2: off, hard and soft.
 */
using UnityEngine;

namespace TMPro
{
	public enum MaskingTypes { MaskOff = 0, MaskHard = 1, MaskSoft = 2 }
}
