/*
 * Inspector attribute with an optional asset type and a warning flag.
 */
using UnityEngine;
using System;

public class AssetReferenceAttribute : PropertyAttribute
{
	public Type type;
	public bool m_warning;

	public AssetReferenceAttribute()
	{
	}

	public AssetReferenceAttribute(Type type)
	{
		this.type = type;
	}
}
