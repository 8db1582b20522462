/*
 * Settings asset that lists each soft currency with its display sprite and starting amount,
 * created from the editor's Currency menu.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Currency/Create Settings")]
public class CurrencySettings : ScriptableObject
{
    [Serializable]
    public struct CurrencySettingsItem
    {
        public SoftCurrencyType type;
        public Sprite sprite;
        public int startValue;
    }

    public List<CurrencySettingsItem> availableCurrency = new List<CurrencySettingsItem>();
}
