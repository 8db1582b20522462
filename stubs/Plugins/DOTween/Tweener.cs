// Stand-in for DOTween's Tweener (DG.Tweening): a tween of one value. What it tweens is given by its
// creator as two actions: one that captures the start value (after the delay, at the first move) and
// one that shows the eased progress (0 = start, 1 = end; incremental loops add the loop number).
using System;

namespace DG.Tweening
{
    public abstract class Tweener : Tween
    {
        internal Action startup;
        internal Action<float> apply;

        internal override void Startup() { if (startup != null) startup(); }

        internal override void ApplyRange(float from, float to, int loop)
        {
            apply(Eased(to) + (loopType == LoopType.Incremental ? loop : 0));
        }

        internal override void RewindContent() { apply(Eased(0)); }
    }
}
