/*
 * Loads the main referenced sprite into the sibling Image; Clear sets the Image's sprite to null.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISpriteAssetReference : BaseAssetReference
{
	public UISpriteAssetReference() {
	}

	public override bool NeedLoad()
	{
		return true;
	}

	// пример реализации для загрузки картинки по ссылке
	public override void LoadObject()
	{
		// Without an Image nothing loads; the error is logged only in DebugMode.
		var img = GetComponent<Image>();
		if ( img == null ) {
			if ( ResourceManager.GetGeneralSettings().DebugMode )
				UnityEngine.Debug.LogError( "image component is null" );
			return;
		}

		// Uses MainInfo; a failed lookup keeps the Image's current sprite and logs only in
		// DebugMode.
		Sprite assetObject = GetAssetObject<Sprite>();
		if ( assetObject == null ) {
			if ( ResourceManager.GetGeneralSettings().DebugMode )
				UnityEngine.Debug.LogError( "sprite is null", gameObject );
			return;
		}

		img.sprite = assetObject;
	}

	public override AssetType GetAssetType()
	{
		return AssetType.Sprite;
	}

	public override void Clear()
	{
		var img = GetComponent<Image>();
		if ( img != null )
		{
			img.sprite = null;
		}
	}
}
