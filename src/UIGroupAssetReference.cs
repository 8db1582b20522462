/*
 * Reference that passes LoadObject and Clear to each listed reference in list order, without
 * checking their NeedLoad.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIGroupAssetReference : BaseAssetReference 
{
	public List<BaseAssetReference> references = new List<BaseAssetReference>();

	public override void Clear()
	{
		for ( var i = 0; i < references.Count; i++ )
		{
			references[i].Clear();
		}
	}

	public override AssetType GetAssetType()
	{
		return AssetType.Group;
	}

	public override void LoadObject()
	{
		for ( int i = 0; i < references.Count; i++ )
		{
			references[i].LoadObject();
		}
	}

	public override bool NeedLoad()
	{
		return true;
	}
}
