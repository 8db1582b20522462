using TMPro;
using UnityEngine;

/// <summary>
/// Gives its text the styles of the current language (TextStyleLocalized); done on start and again
/// on every language switch (UIMainController.LocalizeActiveObjects).
/// </summary>
public class LocalizedTextStyleComponent : MonoBehaviour, ILocalize
{
    public TextStyleLocalized textStyles;

    private TMP_Text _text;

    private void Start()
    {
        OnLanguageSwitch();
    }

    public void OnLanguageSwitch()
    {
        if (_text == null)
            _text = GetComponent<TMP_Text>();
        if (_text == null || textStyles == null)
            return;

        var styles = textStyles.GetStyles(Language.CurrentLanguage());
        if (styles == null)
            return;
        foreach (var style in styles)
        {
            if (style != null)
                style.ApplyStyle(_text);
        }
        _text.ForceMeshUpdate();
    }
}
