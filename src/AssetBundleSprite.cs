/*
 * Bundle asset reference whose loaded source is a Sprite.
 */
using UnityEngine;

[System.Serializable]
public class AssetBundleSprite : AssetBundleObject<Sprite> { }
