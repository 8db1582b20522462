/*
 * Collecting task that shows each collected item reaching its HUD panel slot, either as a chip
 * flying with a chosen tween or, when flight is not allowed, as a short delay, then raises
 * Collected and fires the completion event once. Two counters run side by side:
 * _collectedWithoutFly rises as soon as a collect starts and drives Complete, while Collected
 * rises only after the animation and drives CompleteProcces. The static FlyingChipsCount tracks
 * chips in flight across all instances and is reset by Dispose.
 */
using System.Collections;
using DG.Tweening;
using Match3Engine;
using UnityEngine;

public class PanelCollectingTask : CollectingTask
{
    private int _collectedWithoutFly;
    private bool _completeEventInvoke;

    public PanelCollectingTask(int target, int need) : base(target, need)
    {
        _collectedWithoutFly = Collected;
        _completeEventInvoke = false;
    }

    public override bool Complete => (Need <= _collectedWithoutFly);

    public override bool CompleteProcces => Need <= Collected;

    public override bool Main => true;

    public static int FlyingChipsCount { get; private set; }

    protected override IEnumerator DoCollectAction(CollectItemData data)
    {
        var collectSlot = HUDController.GetCollectPanelSlot(TargetId);

        // Without a panel slot neither counter changes, so the item never counts toward the task.
        if (collectSlot == null)
        {
            Debug.LogFormat("Panel hasn't any slot for chip {0}", TargetId);
            yield break;
        }

        var slotPos = collectSlot.GetPos();

        _collectedWithoutFly++;
        // canFlyChip is a static field on CollectLevelLogic, overwritten on every collect.
        CollectLevelLogic.canFlyChip = data.canFlyChip;

        // A chip folded into a booster never flies; a null chip counts as able to fly.
        var flyAbility = (data.chip != null && data.chip.isCollapsedIntoBooster == false) || data.chip == null;
        if (CollectLevelLogic.canFlyChip && flyAbility != false)
        {
            var flyChip = CollectLevelLogic.CreateCollectChip(data);

            if (data.startScale != null)
            {
                flyChip.transform.localScale = data.startScale.Value;
            }

            var animDuration = 0f;

            var flyEff = PoolManager.Instance.FlyGoalChip_Pool.GetObject().Spawn(null, flyChip.transform.position);
            flyEff.transform.parent = flyChip.transform;

            // Custom tween sets take priority over type-specific flights; chicken and sky lantern
            // items route theirs through CollectFlyByTweenset, others apply it directly.
            if (data.customTweenSet)
            {
                if (data.id.IsChicken() || data.id.IsSkyLantern())
                {
                    animDuration = AnimationAssistant.main.CollectFlyByTweenset(flyChip.transform, slotPos, data.customTweenSet);
                }
                else
                {
                    animDuration = data.customTweenSet.Apply(flyChip.transform, new TweenSet.Args{ TargetPos = slotPos}).Duration();
                }
            }
            else if (data.id.IsToy())
            {
                var toy = data.item.GetComponentInParent<Toy>();
                animDuration = AnimationAssistant.main.CollectFlyByTweenset(flyChip.transform, slotPos, toy.FlySet);
            }
            else if (data.id.IsBigToy())
            {
                var toy = data.item.GetComponentInParent<BigToyPart>();
                animDuration = AnimationAssistant.main.CollectFlyByTweenset(flyChip.transform, slotPos, toy.FlySet);
            }
            else
            {
                animDuration = AnimationAssistant.main.CollectChipFlyTo(flyChip.transform, slotPos);
            }

            
            AudioAssistant.Shot("ChipCollect", 0.5f);
            AudioAssistant.ShotWithDelay("MatchFly", 0.4f);

            var twSet = AnimationAssistant.main.CollectionTweening;
            FlyingChipsCount++;
            // A negative TimeOffsetForTaskEffect fires the slot effect early and waits the rest
            // afterward: duration 0.8 with offset -0.2 waits 0.6, bounces, then waits 0.2 more
            // before cleanup.
            yield return new WaitForSeconds(Mathf.Max(0, animDuration) + twSet.TimeOffsetForTaskEffect);
            PoolManager.Instance.FinGoalChip_Pool.GetObject().Spawn(null, slotPos);
            // Checked again because the slot may have been destroyed during the wait.
            if (collectSlot)
            {
                BounceTaskSlot(collectSlot.transform);
            }
            if (twSet.TimeOffsetForTaskEffect < 0)
            {
                yield return new WaitForSeconds(Mathf.Abs(twSet.TimeOffsetForTaskEffect));
            }
            // Unparenting first keeps the pooled effect from being destroyed along with flyChip.
            flyEff.transform.SetParent(null);
            flyEff.Despawn();
            yield return null;
            Object.Destroy(flyChip);
            FlyingChipsCount--;
        }
        else
        {
            yield return new WaitForSeconds(0.3f);
            
            PoolManager.Instance.FinGoalChip_Pool.GetObject().Spawn(null, slotPos);
            
            if (collectSlot)
            {
                BounceTaskSlot(collectSlot.transform);
            }
        }

        yield return null;

        Collected += 1;

        AudioAssistant.Shot("TaskCollect", 0.5f);
        // The completion event and TaskDone sound fire only once, on the first collect that
        // reaches Need.
        if (Need > Collected || _completeEventInvoke)
            yield break;

        _completeEventInvoke = !_completeEventInvoke;
        AudioAssistant.Shot("TaskDone", 0.5f);
        CompleteEventInvoke();
    }

    /// <summary>
    /// Plays five blendable tweens on the slot over the same duration, each with its own ease, so X
    /// and Y scale, rotation and X and Y movement add together instead of overriding one another.
    /// </summary>
    public static void BounceTaskSlot(Transform collectSlot)
    {
        if (collectSlot == null)
            return;
        
        var twSet = AnimationAssistant.main.CollectionTweening;
        var targetTaskBounceDuration = twSet.TargetTaskBounceDuration;
        collectSlot.DOBlendableScaleBy(Vector3.right, targetTaskBounceDuration)
            .SetEase(twSet.TargetTaskBounceScaleX).SetAutoKill();
        collectSlot.DOBlendableScaleBy(Vector3.up, targetTaskBounceDuration)
            .SetEase(twSet.TargetTaskBounceScaleY).SetAutoKill();
        collectSlot.DOBlendableRotateBy(new Vector3(0, 0, 1), targetTaskBounceDuration, RotateMode.Fast)
            .SetEase(twSet.TargetTaskBounceRotation).SetAutoKill();
        collectSlot.DOBlendableMoveBy(Vector3.right, targetTaskBounceDuration)
            .SetEase(twSet.TargetTaskBounceMoveX).SetAutoKill();
        collectSlot.DOBlendableMoveBy(Vector3.up, targetTaskBounceDuration)
            .SetEase(twSet.TargetTaskBounceMoveY).SetAutoKill();
    }

    protected override void Dispose(bool disposing)
    {
        // Zeroing the shared flight counter also drops chips still counted from any other
        // instance.
        base.Dispose(disposing);
        FlyingChipsCount = 0;
    }
}
