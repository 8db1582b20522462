/*
 * Keeps, per group of language codes, a font asset whose atlas texture comes from the "fonts"
 * asset bundle and whose fallback font comes from Resources. The static calls reach the instance
 * returned by ResourceManager.GetFontTextureLoader(). When that bundle is loaded, they fill in the
 * first entry listing the requested language. The asset also caches one runtime copy per material
 * for editor use.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class FontTexturesLoader : ScriptableObject
{

    [Serializable]
    private struct LanguageFont
    {
        public LanguageCode[] langCodes;
        public TMP_FontAsset fontAsset;
        public string textureName;
        public string fallbackFontName;

        public void LoadFontTexture()
        {
            // The atlas is only assigned while it is still null and the bundle is loaded, so
            // repeated calls keep the texture already set.
            if(fontAsset.atlas == null && MonoSingleton<AssetBundlesLoader>.Instance.IsAssetBundleLoaded("fonts"))
            {
                fontAsset.atlas = MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAssetByName<Texture2D>("fonts", textureName);
            }

            // Adding only to an empty list means repeated calls add at most one fallback font.
            if (!string.IsNullOrEmpty(fallbackFontName) && fontAsset.fallbackFontAssets.Count == 0)
            {
                fontAsset.fallbackFontAssets.Add(LoadFallbackFontAsset());
            }
        }

        private TMP_FontAsset LoadFallbackFontAsset()
        {
            return ResourceManager.GetResource<TMP_FontAsset>($"Fonts/{fallbackFontName}");
        }
    }

    [SerializeField]
    private LanguageFont[] _languageFonts;

    /// <summary>
    /// Keyed by material instance id, so each source material is cloned once and the same copy is
    /// returned afterwards.
    /// </summary>
    private Dictionary<int, Material> _editorMaterials = new Dictionary<int, Material>();

    private int _prevId = -1;

    public static void TryLoadFontTextures(LanguageCode langCode)
    {
        if(MonoSingleton<AssetBundlesLoader>.HasInstance && MonoSingleton<AssetBundlesLoader>.Instance.IsAssetBundleLoaded("fonts"))
        {
            ResourceManager.GetFontTextureLoader().LoadFontTextures(langCode);
        }
    }

    public static bool NeedToLoadAtlasses(LanguageCode langCode)
    {
        return ResourceManager.GetFontTextureLoader().CheckToLoadAtlasses(langCode);
    }

    public Material GetEditorMaterial(Material material)
    {
        int id = material.GetInstanceID();
        if(!_editorMaterials.ContainsKey(id))
        {
            _editorMaterials.Add(id, Instantiate(material));
        }
        return _editorMaterials[id];
    }

    private void LoadFontTextures(LanguageCode langCode)
    {
        for(int i = 0; i < _languageFonts.Length; i++)
        {
            for(int j = 0; j < _languageFonts[i].langCodes.Length; j++)
            {
                if(_languageFonts[i].langCodes[j] == langCode)
                {
                    _languageFonts[i].LoadFontTexture();
                    // Stops at the first entry listing the code, so a code repeated in later
                    // entries never loads those fonts.
                    return;
                }
            }
        }
    }

    /// <summary>
    /// True whenever any entry lists the code, even if its atlas was already loaded.
    /// </summary>
    private bool CheckToLoadAtlasses(LanguageCode langCode)
    {
        for(int i = 0; i < _languageFonts.Length; i++)
        {
            for(int j = 0; j < _languageFonts[i].langCodes.Length; j++)
            {
                if(_languageFonts[i].langCodes[j] == langCode)
                {
                    return true;
                }
            }
        }
        return false;
    }
}
