/*
 * Stores sprites by name in two parallel lists, in which the name at each index belongs to the
 * sprite at the same index.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[System.Serializable]
public class SpritesInAtlasesLinksSettings : ScriptableObject
{
    [SerializeField, Header("Atlases:")]
    List<Texture> _atlases;

    [SerializeField, Space(5), Header("Sprites:")]
    List<string> _allSpriteNames = new List<string>();

    [SerializeField]
    List<Sprite> _allSprites = new List<Sprite>();

    public Sprite GetSprite(string spriteName)
    {
        // A linear search by name; its index is valid in _allSprites only while both lists are
        // changed together.
        int index = _allSpriteNames.IndexOf(spriteName);

        if (index != -1)
            return _allSprites[index];

        return null;
    }

    public void AddSprite(string spriteName, Sprite sprite)
    {
        // A duplicate name is logged and rejected, so both lists keep equal length and each name
        // maps to one sprite.
        if (!_allSpriteNames.Contains(spriteName))
        {
            _allSprites.Add(sprite);
            _allSpriteNames.Add(spriteName);
        }
        else
        {
            Debug.LogError("Atlas already contains sprite: " + spriteName);
        }
    }

    /// <summary>
    /// Clears both lists together to keep them aligned; _atlases is left untouched.
    /// </summary>
    public void Clear()
    {
        _allSpriteNames.Clear();
        _allSprites.Clear();
    }
}
