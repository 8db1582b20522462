using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The prefab of each named character (Resources or settings bundle "CharactersSettings").
/// </summary>
public class CharactersSettings : ScriptableObject
{
    [Serializable]
    public class CharacterSettings
    {
        public string name;
        public GameObject prefab;
    }

    public List<CharacterSettings> characters = new List<CharacterSettings>();

    public GameObject GetCharacterPrefab(string characterName)
    {
        var settings = characters.Find(x => x.name == characterName);
        return settings != null ? settings.prefab : null;
    }
}
