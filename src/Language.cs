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
