/*
 * Inspector property attribute that carries an optional Object type for a GUID string field.
 */
using System;
using UnityEngine;

public class GUIDToAssetAttribute : PropertyAttribute
{
	public Type type;

	public GUIDToAssetAttribute()
	{

	}

	public GUIDToAssetAttribute( Type type )
	{
		this.type = type;
	}
}
