// Stand-in for spine-unity's AtlasAssetBase (Spine.Unity): an atlas asset of a skeleton; it loads
// nothing, so Clear has nothing to drop.
using UnityEngine;

namespace Spine.Unity
{
    public class AtlasAssetBase : ScriptableObject
    {
        public virtual void Clear() { }
    }
}
