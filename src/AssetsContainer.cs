using System;
using UnityEngine;

/// <summary>
/// Maps asset names to their bundle name and path. T needs a parameterless constructor.
/// </summary>
public class AssetsContainer<T> : ScriptableObject where T : AssetRefInfo, new()
{
    [GUIDToAsset(typeof(UnityEngine.Object))] [SerializeField] string folderGUID;
    [SerializeField] T[] _data;

    /// <summary>
    /// Gets the <see cref="AssetRefInfo"/> instance by <paramref name="assetName"/>.
    /// </summary>
    /// <returns><see cref="T"/> instance or <c>null</c></returns>
    public T this[string assetName] => System.Array.Find(_data, x => x.assetName.Equals(assetName));

    /// <summary>
    /// Loads a Asset by <paramref name="assetName"/> and returns it.
    /// </summary>
    /// <typeparam name="U">The asset type.</typeparam>
    /// <param name="assetName">The asset name.</param>
    /// <param name="useCache">Should I use a cache?</param>
    public U GetAsset<U>(string assetName, bool useCache = true) where U : UnityEngine.Object
    {
        // Linear scan where the first matching name wins, so a duplicate name hides any later
        // entries.
        for (int i = 0, len = _data.Length; i < len; i++)
        {
            AssetRefInfo asset = _data[i];
            // Exact, case-sensitive match. An entry whose assetName is null throws here.
            if (asset.assetName.Equals(assetName))
            {
                return MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAsset<U>(asset.bundleName, asset.assetPath, useCache);
            }
        }

        // Unknown names return null without touching the bundle loader.
        return null;
    }
}
