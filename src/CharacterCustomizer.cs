using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The clothes a character can wear: each is a set of parts in a slot (hat, dress, ...); putting
/// one on shows its parts and hides the other clothes of the same slot.
/// </summary>
public class CharacterCustomizer : MonoBehaviour
{
    [Serializable]
    public class Cloth
    {
        public string key;
        public string slot;
        public GameObject[] parts = new GameObject[0];
    }

    public List<Cloth> clothes = new List<Cloth>();

    public bool PutOn(string key)
    {
        var cloth = clothes.Find(x => x.key == key);
        if (cloth == null)
            return false;
        foreach (var other in clothes)
        {
            if (other.slot != cloth.slot)
                continue;
            foreach (var part in other.parts)
                if (part != null)
                    part.SetActive(other == cloth);
        }
        return true;
    }
}
