/*
 * Abstract scene slot that is filled from a bundle: subclasses decide whether loading is needed,
 * take the loaded object, give its path and load kind, and clear it.
 */
using UnityEngine;

public abstract class BaseLocationAsset : MonoBehaviour
{
	public string bundleName;

	public enum LoadAssetType {
		GameObject,
		Sprite,
		Object, //Для загрузки скелетонов
		SkeletonDataAsset,
		Material //для загрузки материалов
	}

	public abstract bool NeedLoad();

	public abstract void PutObject(Object obj);

	public abstract string GetFullPath();

	public abstract LoadAssetType GetLoadAssetType();

	public abstract void ClearObject();

	/// <summary>
	/// Strips folders and extension, e.g. "Assets/Prefabs/Locations/forest.prefab" gives "forest".
	/// </summary>
	public string GetAssetName() {
		return System.IO.Path.GetFileNameWithoutExtension( GetFullPath() );
	}

}
