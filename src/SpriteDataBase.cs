/*
 * Asset database for Sprite assets loaded as AssetBundleSprite, from asset menu.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "AssetDataBase/Sprite DataBase")]
public class SpriteDataBase : AssetDataBase<Sprite, AssetBundleSprite>
{
    
}
