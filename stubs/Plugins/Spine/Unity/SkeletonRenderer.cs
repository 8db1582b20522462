// Stand-in for spine-unity's SkeletonRenderer (Spine.Unity): builds its Skeleton from skeletonDataAsset
// with initialSkinName as skin, on Awake or Initialize(true). Nothing is drawn. Without a data asset
// the skeleton is built on plain data (every animation lasts SkeletonData.PlainDuration), so that the
// animation state is there as the game expects.
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonRenderer : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        public string initialSkinName;

        [System.NonSerialized] internal bool valid;
        [System.NonSerialized] internal Skeleton skeleton;

        public SkeletonDataAsset SkeletonDataAsset { get { return skeletonDataAsset; } }

        public virtual void Awake() { Initialize(false); }

        public virtual void Initialize(bool overwrite)
        {
            if (valid && !overwrite) return;
            skeleton = Build(skeletonDataAsset, initialSkinName);
            valid = true;
        }

        internal static Skeleton Build(SkeletonDataAsset asset, string skinName)
        {
            var skeleton = new Skeleton(asset != null ? asset.GetSkeletonData() : new SkeletonData(null));
            if (!string.IsNullOrEmpty(skinName)) skeleton.SetSkin(skinName);
            return skeleton;
        }
    }
}
