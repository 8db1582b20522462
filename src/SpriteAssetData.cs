/*
 * Maps sprite names to sprites through two parallel lists, where _spriteNames[i] names
 * _sprites[i]. AddSprite appends to both only for a new name, and duplicates are logged in
 * DebugMode2. Clear empties both lists, which keeps them aligned. GetSprite finds the name's index
 * and returns the sprite there, or null. HasAtlas matches textures by asset name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Location/SpriteAssetData")]
public class SpriteAssetData : ScriptableObject
{

    [SerializeField]
    private List<Texture> _atlases;
    /// <summary>
    /// Must stay the same length and order as _spriteNames, because lookups share one index.
    /// </summary>
    [SerializeField]
    private List<Sprite> _sprites = new List<Sprite>();
    [SerializeField, HideInInspector]
    private List<string> _spriteNames = new List<string>();


    public bool HasAtlas(string atlasName)
    {
        var index = _atlases.FindIndex(x => x.name == atlasName);
        return index != -1;
    }

    public bool HasSprite(Sprite sprite)
    {
        return _sprites.Contains(sprite);
    }

    public bool HasSprite(string spriteName)
    {
        return _spriteNames.Contains(spriteName);
    }

    public Sprite GetSprite(string spriteName)
    {
        // Returns the first sprite stored under that name; since AddSprite refuses duplicate
        // names, there is only one.
        var spriteIndex = _spriteNames.IndexOf(spriteName);
        if (spriteIndex != -1)
        {
            return _sprites[spriteIndex];
        }
        return null;
    }

    void AddSprite(string spriteName, Sprite sprite)
    {
        if (!_spriteNames.Contains(spriteName))
        {
            _sprites.Add(sprite);
            _spriteNames.Add(spriteName);
        }
        else
        {
            if (ResourceManager.GetGeneralSettings().DebugMode2)
            {
                Debug.LogError("Atlas already contains sprite: " + spriteName);
            }
        }
    }

    void Clear()
    {
        _spriteNames.Clear();
        _sprites.Clear();
    }
}
