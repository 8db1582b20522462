/*
 * Bundle asset reference whose loaded source is a GameObject.
 */
using UnityEngine;

[System.Serializable]
public class AssetBundleGameObject : AssetBundleObject<GameObject> { }
