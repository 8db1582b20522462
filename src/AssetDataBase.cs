using System.Collections.Generic;
using UnityEngine;

// Базовый SO со списком экземпляров AssetBundleObject, работает с ними, как со словарём

public class AssetDataBase<T1, T2> : ScriptableObject where T1 : Object where T2 : AssetBundleObject<T1>, new()
{
	[SerializeField]
	protected List<T2> assetDatas = new List<T2>();

	/// <summary>
	/// Returns the source of the first entry whose name matches; a missing name logs an error and
	/// yields null.
	/// </summary>
	public T1 GetAsset( string name )
	{
		var item = assetDatas.Find( x => x.name == name );
		if ( item == null )
		{
			Debug.LogErrorFormat( "Not found object {0}", name );
			return null;
		}

		return item.GetSource();
	}

	/// <summary>
	/// Null in the base type; subclasses override it to give a file extension.
	/// </summary>
	public virtual string Extension
	{
		get { return null; }
	}
}
