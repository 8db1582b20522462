/*
 * Loads the bundled GameObject, then caches and returns its T component, or null if either is
 * missing.
 */
using UnityEngine;

[System.Serializable]
public class AssetBundleComponent<T> : AssetBundleObject<GameObject> where T : Component
{
	T component;

	public new T GetSource()
	{
		if (!component)
		{
			GameObject go = base.GetSource();

			if (go)
			{
				component = go.GetComponent<T>();
			}
		}

		return component;
	}
}
