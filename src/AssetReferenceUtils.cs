/*
 * Walks a GameObject's hierarchy, inactive objects included, and loads every BaseAssetReference
 * that reports NeedLoad, then calls ApplyStyle on every TextStyleComponent.
 */
using UnityEngine;

public static class AssetReferenceUtils {
	public static void LoadAssets(GameObject go) { // подгружает ассеты из BaseAssetReference и применяет TextStyle
		var comps = go.GetComponentsInChildren<BaseAssetReference>( true );
		for ( int i = 0; i < comps.Length; i++ )
		{
			var c = comps[i];
			if ( c.NeedLoad() )
			{
				c.LoadObject();
			}
		}

		// Styles run only after all references have loaded, so texts already styled by
		// UITextMeshAssetRef get ApplyStyle a second time here.
		var styleComps = go.GetComponentsInChildren<TextStyleComponent>( true );
		for ( int i = 0; i < styleComps.Length; i++ )
		{
			var c = styleComps[i];
			c.ApplyStyle();
		}
	}
}
