/*
 * Handles an animation event by restarting the particle system whose index is the event's integer
 * parameter. Stop followed by Play restarts it even while it is playing. An index at or past the
 * array length is ignored.
 */
using UnityEngine;

public class ParticlesEmissionController : MonoBehaviour
{
    public int intParam;

    public ParticleSystem[] particles;

    public bool includeChildren = true;
    
    public void AnimationHandler(AnimationEvent animationEvent)
    {
        intParam = animationEvent.intParameter;

        if (intParam < particles.Length)
        {
            ParticleSystem obj = particles[intParam];
            obj.Stop(includeChildren);
            obj.Play(includeChildren);
        }
    }
}
