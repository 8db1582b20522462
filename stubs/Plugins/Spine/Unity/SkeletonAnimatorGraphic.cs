// Stand-in for the SkeletonAnimatorGraphic component (Spine.Unity) that the chest animations use: a
// SkeletonGraphic driven by an Animator; here it does all that SkeletonGraphic does and no more.
namespace Spine.Unity
{
    public class SkeletonAnimatorGraphic : SkeletonGraphic
    {
    }
}
