// Stand-in for spine-unity's SkeletonDataAsset (Spine.Unity): the skeleton asset; its skeletonJSON (the
// Spine JSON export) gives the animations and their durations, read once and kept until Clear.
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonDataAsset : ScriptableObject
    {
        public AtlasAssetBase[] atlasAssets = new AtlasAssetBase[0];
        public TextAsset skeletonJSON;

        private SkeletonData skeletonData;

        public void Clear() { skeletonData = null; }

        internal SkeletonData GetSkeletonData()
        {
            if (skeletonData == null) skeletonData = new SkeletonData(skeletonJSON != null ? skeletonJSON.text : null);
            return skeletonData;
        }
    }
}
