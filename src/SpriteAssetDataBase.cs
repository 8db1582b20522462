/*
 * Finds sprites across a list of SpriteAssetData. A name-only search checks entries in list order
 * and returns the first match. A search with an atlas name checks only the entry whose asset name
 * equals it. FindSpriteAtlas returns the entry that holds a given Sprite. Misses return null.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Location/SpriteAssetDataBase")]
public class SpriteAssetDataBase : ScriptableObject
{
	public SpriteAssetDataBase subSpriteAssetDataBase;
	public List<SpriteAssetData> spriteAssetDatas = new List<SpriteAssetData>();

	public  Sprite FindSprite(string name)
	{
		foreach (var spriteAssetData in spriteAssetDatas)
		{
			var sprite = spriteAssetData.GetSprite(name);

			if (sprite != null)
			{
				return sprite;
			}
		}

		// Logged only after every entry has missed, and only in DebugMode2.
		if (ResourceManager.GetGeneralSettings().DebugMode2)
		{
			Debug.LogErrorFormat("Cant find sprite {0}", name);
		}
		return null;
	}

	public Sprite FindSprite(string name, string atlasName)
	{

		var sda = spriteAssetDatas.Find(x => x.name == atlasName);

		if (sda == null)
		{
			if (ResourceManager.GetGeneralSettings().DebugMode2)
			{
				Debug.LogErrorFormat("Cant find sprite data base {0}", atlasName);
			}
			return null;
		}
		// A missing sprite in a found entry returns null without logging.
		return sda.GetSprite(name);
	}

	public SpriteAssetData FindSpriteAtlas(Sprite sprite)
	{
		var spriteAssetData = spriteAssetDatas.Find(x => x.HasSprite(sprite));
		return spriteAssetData;
	}
}
