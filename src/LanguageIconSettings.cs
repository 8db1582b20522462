/*
 * Asset pairing language codes with sprites; LocalizedImage searches entries of this type for the
 * current language.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Settings/Language/LanguageIconSettings")]
public class LanguageIconSettings : ScriptableObject
{
    public List<LanguageIcon> icons = new List<LanguageIcon>();

    [System.Serializable]
    public struct LanguageIcon
    {
        public LanguageCode code;
        public Sprite icon;
    }
}
