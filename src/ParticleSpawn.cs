/*
 * Spawns a particle prefab from an asset bundle under this object each time it is enabled and
 * destroys it on disable. If the loader is absent or the bundle not yet loaded, nothing is spawned
 * and Particle stays null.
 */
using UnityEngine;

public class ParticleSpawn : MonoBehaviour
{
    public AssetRefInfo prefabRef;

    public GameObject Particle { get; private set; }

    void OnEnable()
    {
        var asset = MonoSingleton<AssetBundlesLoader>.HasInstance &&
                    MonoSingleton<AssetBundlesLoader>.Instance.IsAssetBundleLoaded(prefabRef.bundleName)
            ? MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAsset<GameObject>(prefabRef.bundleName, prefabRef.assetPath)
            : null;
        if (asset != null)
        {
            var particle = Instantiate(asset);
            // Parenting without keeping world position, then zeroing local position and rotation,
            // puts the effect at this object's pivot.
            particle.transform.SetParent(transform, false);

            particle.transform.localPosition = Vector3.zero;
            particle.transform.localRotation = Quaternion.identity;

            Particle = particle;
        }
    }

    void OnDisable()
    {
        // Every child is destroyed, not only the spawned particle.
        for (int i = 0; i < transform.childCount; i++)
            Destroy(transform.GetChild(i).gameObject);

        Particle = null;
    }
}
