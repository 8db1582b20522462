using UnityEngine;
using UnityEngine.UI;


namespace TMPro
{
	/// <summary>
	/// Enumeration containing the various alignment options for vertically aligning text.
	/// </summary>
	public enum _VerticalAlignmentOptions
	{
		/// <summary>
		/// Values start at 0x100, above every horizontal option (max 0x20), so both fit in one int.
		/// </summary>
		Top = 0x100,
		Middle = 0x200,
		Bottom = 0x400,
		Baseline = 0x800,
		Geometry = 0x1000,
		/// <summary>
		/// Align based on the first line CapLine value
		/// </summary>
		Capline = 0x2000
	}
}
