using UnityEngine;

namespace TMPro
{
	/// <summary>
	/// Structure used to store tag attributes identifying the type of attribute as well as its location in the text.
	/// </summary>
	public struct XML_TagAttribute
	{
		/// <summary>
		/// Hash codes and index spans are only stored here; nothing in this struct computes them.
		/// </summary>
		public int nameHashCode;
		public TagType valueType;
		public int valueStartIndex;
		public int valueLength;
		public int valueHashCode;
	}
}
