/*
 * Placeholder reference that never needs loading and does nothing on load or clear.
 */
using UnityEngine;

public class UINoneAssetReference : BaseAssetReference
{
	public override bool NeedLoad()
	{
		return false;
	}

	public override void LoadObject()
	{
		
	}

	public override void Clear()
	{
		
	}

	public override AssetType GetAssetType()
	{
		return AssetType.None;
	}
}
