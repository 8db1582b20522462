/*
 * A collecting task that counts each item twice. The first count happens as soon as the collect
 * action starts, and the second after a chip copy has flown to target. Complete reads the first
 * count and CompleteProcces the second. The completion event fires once, when the post-flight
 * count first reaches Need. Main is always false.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Match3Engine;

public class TargetHiddenTask : CollectingTask
{
    public Transform target;
    private int _collectedWithoutFly;
    private bool _completeEventInvoke;
    private bool _disposed;

    public TargetHiddenTask(int targetId, int need) : base(targetId,need)
    {
        // The immediate counter starts from whatever Collected the base constructor set.
        _collectedWithoutFly = Collected;
        _completeEventInvoke = false;
    }

    public override bool Complete
    {
        get
        {
            return Need <= _collectedWithoutFly;
        }
    }

    public override bool CompleteProcces
    {
        get
        {
            return Need <= Collected;
        }
    }

    public override bool Main
    {
        get
        {
            return false;
        }
    }

    protected override IEnumerator DoCollectAction(CollectItemData data)
    {
        _collectedWithoutFly++;
        var flyChip = CollectLevelLogic.CreateCollectChip(data);

        // target must be set before any item is collected, because its position is read here.
        var animDuration = AnimationAssistant.main.CollectChipFlyTo(flyChip.transform, target.position);
        AudioAssistant.ShotWithDelay("MatchFly", 0.4f);

        float maxDuration = 0;

        if (maxDuration < animDuration)
            maxDuration = animDuration;

        // The flying copy is destroyed 0.1 s after its animation, while the count waits 0.2 s.
        Object.Destroy(flyChip, animDuration + 0.1f);

        yield return new WaitForSeconds(maxDuration + 0.2f);

        Collected++;
        if (Need <= Collected)
		{
            // The flag keeps the event to a single call even when more items arrive after Need is
            // reached.
            if(!_completeEventInvoke)
			{
            _completeEventInvoke = !_completeEventInvoke;
            CompleteEventInvoke();
            }
		}
    }

    protected override void Dispose(bool disposing)
    {
        if (!_disposed)
        {
            if (disposing)
            {
                target = null;
            }
            _disposed = true;
        }
        base.Dispose(disposing);
    }
}
