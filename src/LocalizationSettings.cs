using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Localization set-up, read from Resources/LocalizationSettings: the text sheets of every
/// language, the sheet that always ships in Resources (predefSheetTitle), the languages offered
/// and the default one (by their LanguageCode names).
/// </summary>
[CreateAssetMenu(menuName = "Settings/Language/LocalizationSettings")]
public class LocalizationSettings : ScriptableObject
{
    public string predefSheetTitle = "Predef";
    public string[] sheetTitles = new string[] { "Predef", "Common" };
    public string defaultLanguage = "EN";
    public List<string> languages = new List<string>();

    /// <summary>
    /// The code with this name, ignoring case; an unknown or empty name gives EN.
    /// </summary>
    public static LanguageCode GetLanguageEnum(string language)
    {
        LanguageCode code;
        if (!string.IsNullOrEmpty(language) && Enum.TryParse(language.Trim(), true, out code) && Enum.IsDefined(typeof(LanguageCode), code))
            return code;
        return LanguageCode.EN;
    }
}
