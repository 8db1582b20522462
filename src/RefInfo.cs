/*
 * Serializable reference to an asset by bundle name and asset name.
 */
using System;
using UnityEngine;

[Serializable]
public struct RefInfo
{
	public string bundleName;
	[AssetReference] public string assetName;
}
