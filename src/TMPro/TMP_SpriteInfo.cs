using UnityEngine;

namespace TMPro
{
	/// <summary>
	/// Structure used to store the character information for each character in a text object.
	/// </summary>
	public struct TMP_SpriteInfo
	{
		/// <summary>
		/// Three int indexes; a default instance has all three set to 0.
		/// </summary>
		public int spriteIndex;
		public int characterIndex;
		public int vertexIndex;
	}
}
