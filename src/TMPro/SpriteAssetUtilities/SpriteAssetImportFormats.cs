/*
 * Sprite sheet formats a sprite asset can be imported from, or none.
 */
using UnityEngine;


namespace TMPro.SpriteAssetUtilities
{
	public enum SpriteAssetImportFormats { None, TexturePacker }
}
