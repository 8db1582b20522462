using UnityEngine;

public abstract class BaseAssetReference: MonoBehaviour
{
	public enum AssetType {
		None = -1, Sprite, TextMesh, Button, Primitive, Group
	}
	
	public RefInfo MainInfo; // Инфо, который отвечает за загрузку оснвной текстуры, аудио, любого другого объекта. В остальных инфо обычно загружаются доп. ассеты

	public abstract bool NeedLoad(); // Провернять ли, если нет - не загружаем (типа выключено)

	public abstract void LoadObject();

	public abstract void Clear();

	public abstract AssetType GetAssetType();

	public T GetAssetObject<T>() where T : Object // загружает главный ассет
	{
		return GetAssetObject<T>( MainInfo );
	}

	/// <summary>
	/// Only refs with an empty bundleName and a set assetName are resolved, through the
	/// "AssetReferences" resources; any other combination returns null.
	/// </summary>
	public T GetAssetObject<T>( RefInfo refInfo ) where T : Object
	{
		if ( string.IsNullOrEmpty( refInfo.bundleName ) && !string.IsNullOrEmpty( refInfo.assetName ) )
		{
			var asset = ResourceManager.GetResource<AssetReferenceSO>( "AssetReferences", refInfo.assetName );
			// The error is logged only when DebugMode2 is on; a miss otherwise yields null
			// silently.
			if ( asset == null && ResourceManager.GetGeneralSettings().DebugMode2)
			{
				Debug.LogError( "asset is null " + refInfo.assetName, gameObject );
			}
			// A type mismatch also yields null, because of the "as" cast.
			return asset != null ? asset.asset as T : null;
		}

		return null;
	}

	[ContextMenu( "LoadObject" )]
	void ContextMenuLoadObject()
	{
		LoadObject();
	}

	[ContextMenu( "Clear" )]
	private void ContextMenuClear()
	{
		Clear();
	}
}
