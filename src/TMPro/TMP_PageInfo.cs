using UnityEngine;

namespace TMPro
{
	/// <summary>
	/// Structure used to store information about each page of text.
	/// </summary>
	public struct TMP_PageInfo
	{
		/// <summary>
		/// All fields are value types, so a copied page shares nothing with the original.
		/// </summary>
		public int firstCharacterIndex; // Index of the First Character of the Page.
		public int lastCharacterIndex; // Index of the Last Character of the Page.

		// Other Metrics
		public float ascender;
		public float baseLine;
		public float descender;
	}
}
