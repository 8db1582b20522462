/*
 * Serializable asset reference whose GetSource loads the asset on first use and caches it in a
 * field Unity does not serialize.
 */
using UnityEngine;

[System.Serializable]
public class AssetBundleObject<T> where T : Object
{
	[SerializeField] public string name;

	[AssetBundle("m_Source")]
	[SerializeField] public string bundleName;

	[AssetReference]
	[SerializeField] protected string bundlePath;

    [AssetPath("bundlePath", "bundleName", "name", true)] public string m_Source;

	[System.NonSerialized]
	private T m_object = null;

	public void AddSource(T source)
	{
	}

	public void UpdateBundles()
	{
	}

	public void UpdateSource()
	{
	}

	public T GetSource()
	{
		if (m_object == null)
		{
			// A bundle name sends the load to the bundle loader with bundlePath; an empty one
			// resolves bundlePath through the resource manager instead.
			if (!string.IsNullOrEmpty(bundleName))
				m_object = MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAsset<T>(bundleName, bundlePath, true);
			else
				m_object = ResourceManager.GetAssetByReference<T>(bundlePath);
		}

		return m_object;
	}
}
