/*
 * Drives a bool parameter on every listed Animator while a collider with the configured tag is
 * inside this trigger: it is set true on enter and false on exit.
 */
using UnityEngine;

public class AnimatedTriggeredObject : TriggeredObject
{
    public Animator[] animators;
    public string boolValue;
    public string tag;

    protected override void OnTriggerEnter(Collider other)
    {
        base.OnTriggerEnter(other);

        // Base handling runs first for every collider, and only this tag check decides whether the
        // animators change.
        if (!other.CompareTag(tag)) return;

        foreach (var animator in animators)
        {
            // Animators that are not yet initialized are skipped, so their bool keeps its old
            // value.
            if(animator.isInitialized)
                animator.SetBool(boolValue, true);
        }
    }

    protected override void OnTriggerExit(Collider other)
    {
        base.OnTriggerExit(other);

        if (!other.CompareTag(tag)) return;

        foreach (var animator in animators)
        {
            if(animator.isInitialized)
                animator.SetBool(boolValue, false);
        }
    }
}
