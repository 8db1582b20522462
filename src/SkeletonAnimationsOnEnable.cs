/*
 * When the object is enabled, starts all child SkeletonAnimations from their first frame together.
 * The first pass force-initializes each one and freezes it with a zero time scale, waiting frame
 * by frame until its state exists. The second pass shows the mesh, restores speed, plays
 * AnimationName once and applies the pose at once.
 */
using System.Collections;
using UnityEngine;
using Spine.Unity;

public class SkeletonAnimationsOnEnable : MonoBehaviour
{
    private void OnEnable()
    {
        StartCoroutine(PlayAnimationRoutine());
    }

    public IEnumerator PlayAnimationRoutine()
    {
        var skeletonAnimations = GetComponentsInChildren<SkeletonAnimation>();

       

        for (int i = 0; i < skeletonAnimations.Length; i++)
        {
            var v = skeletonAnimations[i];
            v.Initialize(true);
            

            // The same index is retried one frame later until the state has been created.
            if (v.state == null)
            {
                i--;
                yield return 0;
                continue;
            }


            v.state.TimeScale = 0f;
        }

        for (int i = 0; i < skeletonAnimations.Length; i++)
        {
            var v = skeletonAnimations[i];
            var meshRenderer = v.GetComponent<MeshRenderer>();
            meshRenderer.enabled = true;
            v.state.TimeScale = 1f;
            v.state.SetAnimation(0, v.AnimationName, false);
            // Update(0) applies the new animation's first pose before the next frame is rendered.
            v.Update(0);
        }
    }
}
