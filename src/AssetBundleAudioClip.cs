/*
 * Bundle audio clip reference with a volume scale defaulting to 1.
 */
using UnityEngine;

[System.Serializable]
public class AssetBundleAudioClip : AssetBundleObject<AudioClip>
{
	public float volumeScale = 1f;
}
