/*
 * Serializable record of an asset reference: asset name, asset path and bundle name are exposed
 * read-only, while the GUID string is tagged with GUIDToAsset and has no getter.
 */
using System;
using UnityEngine;

[Serializable]
public class AssetRefInfo : IAssetRefInfo
{
	[SerializeField]
	private string _assetName;
	[SerializeField]
	private string _assetPath;
	[SerializeField]
	private string _bundleName;
	[SerializeField, GUIDToAsset( typeof( UnityEngine.Object ) )]
	private string _assetGUID;

	public string assetName { get { return _assetName; } }
	public string assetPath { get { return _assetPath; } }
	public string bundleName
	{
		get { return _bundleName; }
	}
}
