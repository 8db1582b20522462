using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class LanguageGroup
{
    public string key;
    public List<LanguageCode> languages = new List<LanguageCode>();
}

public class LocalizedImage : MonoBehaviour, ILocalize
{
    public bool changeWhenSwitch;
    public Image image;
    public List<LanguageIconSettings.LanguageIcon> icons = new List<LanguageIconSettings.LanguageIcon>();

    private void Start()
    {
        // Find returns a default struct with a null icon when no entry matches. In that case the
        // current sprite is kept.
        LanguageIconSettings.LanguageIcon icon = icons.Find(x => x.code == Language.CurrentLanguage());
        if (icon.icon != null)
        {
            image.sprite = icon.icon;
            image.SetNativeSize();
        }
    }

    public void OnLanguageSwitch()
    {
        // Re-applies the icon on a language switch only when changeWhenSwitch is set.
        if (changeWhenSwitch)
        {
            Start();
        }
    }

}

/// <summary>
/// The game's texts in the current language. Each language has one text sheet per title of
/// LocalizationSettings.sheetTitles (Predef, Common, Match3, ...), a LanguageAsset that
/// ResourceManager.GetLanguageFileAsset finds; a sheet is read on first use. A key missing in the
/// current language is taken from the default language, and then the key itself is shown. The
/// chosen language is kept in PlayerPrefs (Constants.PLAYER_PREFS_LAST_LANGUAGE); without a choice
/// the system language is used when it is offered, else the default one.
/// </summary>
public static class Language
{
    private static LocalizationSettings _settings;
    private static List<LanguageCode> _languageFilter;
    private static LanguageCode? _current;
    private static readonly Dictionary<string, Dictionary<string, string>> _sheets = new Dictionary<string, Dictionary<string, string>>();

    /// <summary>
    /// Raised when a switch is refused because the fonts of that language are not loaded yet.
    /// </summary>
    public static event Action OnAbortSwitch;

    public static LocalizationSettings settings
    {
        get
        {
            if (_settings == null)
            {
                _settings = ResourceManager.GetResource<LocalizationSettings>("LocalizationSettings");
                if (_settings == null)
                    _settings = ScriptableObject.CreateInstance<LocalizationSettings>();
            }
            return _settings;
        }
    }

    /// <summary>
    /// The languages offered to the player, in menu order.
    /// </summary>
    public static List<LanguageCode> languageFilter
    {
        get
        {
            if (_languageFilter == null)
            {
                _languageFilter = new List<LanguageCode>();
                foreach (string name in settings.languages)
                    _languageFilter.Add(LocalizationSettings.GetLanguageEnum(name));
                if (_languageFilter.Count == 0)
                    _languageFilter.AddRange((LanguageCode[])Enum.GetValues(typeof(LanguageCode)));
            }
            return _languageFilter;
        }
    }

    public static LanguageCode CurrentLanguage()
    {
        if (_current == null)
        {
            string saved = PlayerPrefs.GetString(Constants.PLAYER_PREFS_LAST_LANGUAGE, string.Empty);
            if (!string.IsNullOrEmpty(saved))
                _current = LocalizationSettings.GetLanguageEnum(saved);
            else
            {
                LanguageCode system = FromSystemLanguage(Application.systemLanguage);
                _current = languageFilter.Contains(system) ? system : LocalizationSettings.GetLanguageEnum(settings.defaultLanguage);
            }
        }
        return _current.Value;
    }

    public static void SwitchLanguage(string language)
    {
        SwitchLanguage(LocalizationSettings.GetLanguageEnum(language));
    }

    /// <summary>
    /// Makes the language current and saves the choice. Switching to the current language does
    /// nothing unless forced (forcing rereads the sheets, e.g. after text bundles loaded). A
    /// language whose font atlases live in the fonts bundle is refused while that bundle is not
    /// loaded (OnAbortSwitch).
    /// </summary>
    public static void SwitchLanguage(LanguageCode language, bool force = false)
    {
        if (language == CurrentLanguage() && !force)
            return;
        if (NeedsFontsBundle(language))
        {
            if (OnAbortSwitch != null)
                OnAbortSwitch();
            return;
        }
        _current = language;
        PlayerPrefs.SetString(Constants.PLAYER_PREFS_LAST_LANGUAGE, language.ToString());
        PlayerPrefs.Save();
        _sheets.Clear();
        FontTexturesLoader.TryLoadFontTextures(language);
    }

    /// <summary>
    /// The text of key in the sheet, or in any sheet when sheetTitle is empty.
    /// </summary>
    public static string Get(string key, string sheetTitle = null)
    {
        string value;
        if (TryGet(CurrentLanguage(), key, sheetTitle, out value))
            return value;
        LanguageCode fallback = LocalizationSettings.GetLanguageEnum(settings.defaultLanguage);
        if (fallback != CurrentLanguage() && TryGet(fallback, key, sheetTitle, out value))
            return value;
        return key;
    }

    public static bool Has(string key, string sheetTitle = null)
    {
        string value;
        return TryGet(CurrentLanguage(), key, sheetTitle, out value);
    }

    public static string GetNativeNameOfLanguege(LanguageCode language)
    {
        switch (language)
        {
            case LanguageCode.EN: return "English";
            case LanguageCode.RU: return "Русский";
            case LanguageCode.ZH_CN: return "简体中文";
            case LanguageCode.FR: return "Français";
            case LanguageCode.DE: return "Deutsch";
            case LanguageCode.IT: return "Italiano";
            case LanguageCode.ES: return "Español";
            case LanguageCode.ZH_TW: return "繁體中文";
            case LanguageCode.ID: return "Bahasa Indonesia";
            case LanguageCode.KO: return "한국어";
            case LanguageCode.JA: return "日本語";
            case LanguageCode.TR: return "Türkçe";
            case LanguageCode.NO: return "Norsk";
            case LanguageCode.PT_BR: return "Português (Brasil)";
            default: return language.ToString();
        }
    }

    private static bool TryGet(LanguageCode language, string key, string sheetTitle, out string value)
    {
        value = null;
        if (key == null)
            return false;
        if (!string.IsNullOrEmpty(sheetTitle))
            return GetSheet(language, sheetTitle).TryGetValue(key, out value);
        foreach (string title in settings.sheetTitles)
        {
            if (GetSheet(language, title).TryGetValue(key, out value))
                return true;
        }
        return false;
    }

    private static Dictionary<string, string> GetSheet(LanguageCode language, string sheetTitle)
    {
        string id = language + "_" + sheetTitle;
        Dictionary<string, string> sheet;
        if (!_sheets.TryGetValue(id, out sheet))
        {
            sheet = new Dictionary<string, string>();
            LanguageAsset asset = ResourceManager.GetLanguageFileAsset(language, sheetTitle);
            if (asset != null)
            {
                // A repeated key keeps its first text.
                foreach (LanguageAsset.LanguageData data in asset.values)
                {
                    if (data.key != null && !sheet.ContainsKey(data.key))
                        sheet.Add(data.key, data.value);
                }
            }
            _sheets.Add(id, sheet);
        }
        return sheet;
    }

    private static bool NeedsFontsBundle(LanguageCode language)
    {
        if (ResourceManager.GetFontTextureLoader() == null || !FontTexturesLoader.NeedToLoadAtlasses(language))
            return false;
        return !(AssetBundlesLoader.HasInstance && (AssetBundlesLoader.Instance.IsBundlesDisabled() || AssetBundlesLoader.Instance.IsAssetBundleLoaded("fonts")));
    }

    /// <summary>
    /// By the name of the system language ("Russian", "ChineseTraditional", ...); EN when none
    /// matches.
    /// </summary>
    private static LanguageCode FromSystemLanguage(SystemLanguage language)
    {
        switch (language.ToString())
        {
            case "Russian": return LanguageCode.RU;
            case "Chinese":
            case "ChineseSimplified": return LanguageCode.ZH_CN;
            case "ChineseTraditional": return LanguageCode.ZH_TW;
            case "French": return LanguageCode.FR;
            case "German": return LanguageCode.DE;
            case "Italian": return LanguageCode.IT;
            case "Spanish": return LanguageCode.ES;
            case "Indonesian": return LanguageCode.ID;
            case "Korean": return LanguageCode.KO;
            case "Japanese": return LanguageCode.JA;
            case "Turkish": return LanguageCode.TR;
            case "Norwegian": return LanguageCode.NO;
            case "Portuguese": return LanguageCode.PT_BR;
            default: return LanguageCode.EN;
        }
    }
}
