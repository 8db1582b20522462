/*
 * Callback invoked with the animated skeleton for bone update events.
 */
namespace Spine.Unity {
	public delegate void UpdateBonesDelegate (ISkeletonAnimation animated);
}
