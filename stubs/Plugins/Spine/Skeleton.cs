// Stand-in for spine-csharp's Skeleton (Spine): the skeleton a renderer built from its data, with the
// skin set on it (kept by name; no attachment is swapped or drawn).
namespace Spine
{
    public class Skeleton
    {
        internal Skeleton(SkeletonData data) { Data = data; }

        internal SkeletonData Data { get; private set; }
        internal string SkinName { get; private set; }

        internal void SetSkin(string skinName) { SkinName = skinName; }
    }
}
