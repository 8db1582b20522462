/*
 * Location slot that instantiates a bundle prefab as its child. It needs loading while it has no
 * children, builds its path from assetName, and clearing destroys its first child.
 */
using UnityEngine;

//Asset для загрузки префаба
public class LocationAsset : BaseLocationAsset
{
	public string assetName;

	public void PutGameObject(GameObject prefab)
	{
		// Passing false places the instance relative to this parent rather than keeping its world
		// position.
		Instantiate(prefab, transform, false);
	}

	public override bool NeedLoad()
	{
		return transform.childCount == 0;
	}

	public override void PutObject(Object obj)
	{
		Instantiate(obj, transform, false);
	}

	public override string GetFullPath()
	{
		// e.g. assetName "forest" gives "Assets/Prefabs/Locations/forest.prefab".
		return "Assets/Prefabs/Locations/" + assetName + ".prefab";
	}

	public override LoadAssetType GetLoadAssetType()
	{
		return LoadAssetType.GameObject;
	}

	public override void ClearObject()
	{
		if (transform.childCount > 0) {
			Transform loc = transform.GetChild(0);
			Destroy(loc.gameObject);	
		}
	}
}
