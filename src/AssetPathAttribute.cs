/*
 * Inspector attribute that records the names of sibling fields holding an asset's path, bundle
 * name and asset name, plus an optional asset type and a full-path flag defaulting to true. The
 * assetPath, assetBundleName, assetName and assetObject fields are not set by either constructor.
 */
using System;
using UnityEngine;

public class AssetPathAttribute : PropertyAttribute
{
	private const string STRING_EMPTY = "";

	public Type type;

	public string propertyPath;
	public string propertyBundleName;
	public string propertyAssetName;
	public bool fullPath;

	public string assetPath;
	public string assetBundleName;
	public string assetName;

	public UnityEngine.Object assetObject;

	public AssetPathAttribute(Type type, string propertyPath = STRING_EMPTY, string propertyBundleName = STRING_EMPTY, string propertyAssetName = STRING_EMPTY, bool fullPath = true)
	{
		this.type = type;
		this.propertyPath = propertyPath;
		this.propertyBundleName = propertyBundleName;
		this.propertyAssetName = propertyAssetName;
		this.fullPath = fullPath;
	}

	/// <summary>
	/// Leaves type null.
	/// </summary>
	public AssetPathAttribute(string propertyPath = STRING_EMPTY, string propertyBundleName = STRING_EMPTY, string propertyAssetName = STRING_EMPTY, bool fullPath = true)
	{
		this.propertyPath = propertyPath;
		this.propertyBundleName = propertyBundleName;
		this.propertyAssetName = propertyAssetName;
		this.fullPath = fullPath;
	}
}
