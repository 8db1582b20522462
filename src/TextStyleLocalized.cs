using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Text styles by language: the listed languages use their own styles, any other language uses
/// defaultTextStyles.
/// </summary>
[CreateAssetMenu(fileName = "TextStyleLocalized", menuName = "TextStyles/TextStyleLocalized")]
public class TextStyleLocalized : ScriptableObject
{
    [Serializable]
    public class LanguageTextStyles
    {
        public LanguageCode languageCode;
        public TextStyleBase[] textStyles;
    }

    public List<LanguageTextStyles> languageTextStyles = new List<LanguageTextStyles>();

    public TextStyleBase[] defaultTextStyles;

    public TextStyleBase[] GetStyles(LanguageCode language)
    {
        var styles = languageTextStyles.Find(x => x.languageCode == language);
        return styles != null ? styles.textStyles : defaultTextStyles;
    }
}
