// Stand-in for TextMesh Pro's TMP_FontAsset (TMPro): a font asset with its material, atlas texture and
// fallback fonts, as the game swaps them; no glyph is held.
using System.Collections.Generic;
using UnityEngine;

namespace TMPro
{
    public class TMP_FontAsset : ScriptableObject
    {
        public Material material;
        public Texture2D atlas;
        public List<TMP_FontAsset> fallbackFontAssets = new List<TMP_FontAsset>();
    }
}
