using UnityEngine;

namespace TMPro
{
	/// <summary>
	/// Defines the rendering mode of the text mesh
	/// </summary>
	public enum TextRenderFlags { DontRender = 0x0, Render = 0xFF }
}
