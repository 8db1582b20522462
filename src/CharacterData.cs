using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using CharacterSystem;
using UnityEngine;

/// <summary>
/// The characters that cutscenes added to the farm (StorageController's character cache), with
/// the prefab each came from and where it stood, so that SpawnSavedCharacters can put them back
/// after a restart.
/// </summary>
[Serializable]
[DataContract]
public class CharacterData : BaseData
{
    [Serializable]
    [DataContract]
    public class SCharacter
    {
        [DataMember(Name = "1")]
        public string name;

        [DataMember(Name = "2")]
        public string prefab;

        [DataMember(Name = "3")]
        public Vector3 position;

        [DataMember(Name = "4")]
        public Vector3 rotation;
    }

    [DataMember(Name = "1")]
    public List<SCharacter> characters = new List<SCharacter>();

    public void Init()
    {
        if (characters == null)
            characters = new List<SCharacter>();
        characters.RemoveAll(x => x == null || string.IsNullOrEmpty(x.name));
    }

    /// <summary>
    /// Adds the character or refreshes its entry.
    /// </summary>
    public void Store(BaseCharacter character)
    {
        SCharacter saved = characters.Find(x => x.name == character.characterName);
        if (saved == null)
        {
            saved = new SCharacter { name = character.characterName };
            characters.Add(saved);
        }
        saved.prefab = character.gameObject.name;
        saved.position = character.GetPosition();
        saved.rotation = character.GetRotation();
    }

    public void Remove(string characterName)
    {
        characters.RemoveAll(x => x.name == characterName);
    }

    /// <summary>
    /// Takes the current place of every cached character still in the scene.
    /// </summary>
    public override void Update()
    {
        if (!GameController.HasInstance)
            return;
        foreach (SCharacter saved in characters)
        {
            BaseCharacter character = GameController.Instance.GetCharacterByName(saved.name);
            if (character != null)
            {
                saved.position = character.GetPosition();
                saved.rotation = character.GetRotation();
            }
        }
    }
}
