using UnityEngine;

namespace TMPro
{
	/// <summary>
	/// Enumeration containing the various alignment options for horizontally aligning text.
	/// </summary>
	public enum _HorizontalAlignmentOptions { Left = 0x1, Center = 0x2, Right = 0x4, Justified = 0x8, Flush = 0x10, Geometry = 0x20 }
}
