using UnityEngine;

//Ссылка на ассет для использования в UIAssetReferences
public class AssetReferenceSO : ScriptableObject
{
	/// <summary>
	/// Single asset slot that BaseAssetReference.GetAssetObject looks up by name under
	/// "AssetReferences".
	/// </summary>
	public Object asset;
}
