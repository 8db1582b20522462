/*
 * Editor context-menu tools for a sprite hierarchy, inactive children included: one matches child
 * sprites by name against assets gathered for the atlas named in the atlas field, the other turns
 * sorting orders into small depth offsets.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public class ResetSpritesComponent : MonoBehaviour
{
    public string atlas;

    [ContextMenu("ResetSprites")]
    public void ResetSprites()
    {
        SpriteRenderer[] sr = gameObject.GetComponentsInChildren<SpriteRenderer>(true);
        List<Object> assets = new List<Object>();
        string[] allFiles = Directory.GetFiles("Assets/Art/Locations/PackedSprites", "*.png");
        for (int i = 0; i < allFiles.Length; i++)
        {
            if (allFiles[i].ToString().Equals("Assets/Art/Locations/PackedSprites" + "\\"+ atlas +".png"))
            {
                string pngAsset = allFiles[i].ToString();
            }
        }

        if (assets.Count > 0)
        {
            for (int i = 0; i < sr.Length; i++)
            {
                SpriteRenderer rend = sr[i];
                bool find = false;
                for (int j = 0; j < assets.Count; j++)
                {
                    Object asset = assets[j];
                    if (!asset)
                        Debug.Log(asset);

                    if (!rend.sprite)
                        Debug.Log(rend);
                    
                    // A renderer's sprite is replaced by every asset whose name equals its current
                    // sprite's name, and a match is logged with the renderer's name.
                    if (asset.name.Equals(rend.sprite.name))
                    {
                        rend.sprite = (Sprite)asset;
                        find = true;
                    }
                }
                if (find)
                    Debug.Log(rend.name);
                
            }
        }
    }

    [ContextMenu("ResetSpriteOrder")]
    public void ResetSpriteLayer()
    {
        SpriteRenderer[] sr = gameObject.GetComponentsInChildren<SpriteRenderer>(true);
        var dict = new Dictionary<int, Transform>();
        foreach (var sprite in sr)
        {
            // Sorting orders must be unique among the children, because Dictionary.Add throws on a
            // repeated key; every order is then reset to 0.
            dict.Add(sprite.sortingOrder, sprite.transform);
            sprite.sortingOrder = 0;
        }

        dict = dict.OrderBy(x => x.Key).ToDictionary((x) => x.Key, (x) => x.Value);
        float offset = 0;
        foreach (var pair in dict)
        {
            // Children get z offsets by ascending former order, for example orders 3, 5 and 9 get
            // 0, -0.01 and -0.02 added to local z.
            pair.Value.localPosition = new Vector3(pair.Value.localPosition.x, pair.Value.localPosition.y, pair.Value.localPosition.z + offset);
            offset -= 0.01f;
        }
    }
}
