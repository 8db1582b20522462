using Spine.Unity;
using UnityEngine;

/// <summary>
/// A Spine character of the match-3 progress panel: plays its action animation once, then goes
/// back to its idle loop.
/// </summary>
public class SpineCharacterAnimator : MonoBehaviour
{
    public SkeletonGraphic skeletonGraphic;
    public string actionAnimation = "action";
    public string idleAnimation = "idle";

    public void PlayActionAnimation()
    {
        if (skeletonGraphic == null)
            skeletonGraphic = GetComponent<SkeletonGraphic>();
        if (skeletonGraphic == null)
            return;
        var state = skeletonGraphic.AnimationState;
        state.SetAnimation(0, actionAnimation, false);
        state.AddAnimation(0, idleAnimation, true, 0f);
    }
}
