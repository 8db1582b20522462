/*
 * Asset-menu database typed on Sprite and AssetBundleSprite, without own members.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "AssetDataBase/Texture DataBase")]
public class TextureDataBase : AssetDataBase<Sprite, AssetBundleSprite>
{

}
