/*
 * Works the same way for the UI SkeletonGraphic components under this object. Each one is
 * force-initialized and frozen, retrying a frame later while its AnimationState is missing. Then
 * all are unfrozen, set to play startingAnimation once and updated with zero time so they start in
 * step. No renderer is switched on here.
 */
using System.Collections;
using UnityEngine;
using Spine.Unity;

public class SkeletonGraphicsOnEnable : MonoBehaviour
{
    private void OnEnable()
    {
        StartCoroutine(PlayAnimationRoutine());
    }

    public IEnumerator PlayAnimationRoutine()
    {
        var skeletonAnimations = GetComponentsInChildren<SkeletonGraphic>();
        {

            for (int i = 0; i < skeletonAnimations.Length; i++)
            {
                var v = skeletonAnimations[i];
                v.Initialize(true);
                
                // Decrementing i and yielding one frame retries the same graphic.
                if (v.AnimationState == null)
                {
                    i--;
                    yield return 0;
                    continue;
                }


                v.AnimationState.TimeScale = 0f;
            }
            
        }

        for (int i = 0; i < skeletonAnimations.Length; i++)
        {
            var v = skeletonAnimations[i];
            v.AnimationState.TimeScale = 1f;
            v.AnimationState.SetAnimation(0, v.startingAnimation, false);
            v.Update(0);
        }
    }
}
