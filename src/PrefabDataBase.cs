/*
 * Asset database of GameObject prefabs, with Extension ".prefab", created from the asset menu.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "AssetDataBase/Prefab DataBase")]
public class PrefabDataBase : AssetDataBase<GameObject, AssetBundleGameObject>
{
    public override string Extension
    {
        get
        {
            return ".prefab";
        }
    }
}
