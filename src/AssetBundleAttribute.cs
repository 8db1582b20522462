/*
 * Inspector attribute carrying an optional property identifier string.
 */
using UnityEngine;

public class AssetBundleAttribute : PropertyAttribute
{
	public string propertyGuid;

	public AssetBundleAttribute() {}

	public AssetBundleAttribute(string propertyGuid)
	{
		this.propertyGuid = propertyGuid;
	}
}
