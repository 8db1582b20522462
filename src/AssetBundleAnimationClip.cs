/*
 * Bundle asset reference whose loaded source is an AnimationClip.
 */
using UnityEngine;

[System.Serializable]
public class AssetBundleAnimationClip : AssetBundleObject<AnimationClip> { }
