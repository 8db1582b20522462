// Stand-in for DOTween's Sequence (DG.Tweening): a timeline of nested tweens, intervals and callbacks.
// A nested tween leaves the manager and is moved by the sequence (its own delay becomes its place on
// the timeline, infinite loops become one); the sequence's duration grows to its last item.
using System.Collections.Generic;
using DG.Tweening.Core;

namespace DG.Tweening
{
    public sealed class Sequence : Tween
    {
        private sealed class Item
        {
            public Tween tween;
            public TweenCallback callback;
            public float start, end;
        }

        private readonly List<Item> items = new List<Item>();
        private float lastInsert;
        private bool zeroPending = true;

        internal Sequence() { easeType = Ease.Linear; }

        internal Sequence DoInsert(float at, Tween t)
        {
            if (t == null || !t.active || t.isSequenced || t == this) return this;
            TweenManager.Remove(t);
            at += t.delay;
            t.delay = t.elapsedDelay = 0;
            t.delayComplete = true;
            if (t.loops < 0) t.loops = 1;
            t.isSequenced = true;
            t.autoKill = false;
            t.isPlaying = true;
            var item = new Item { tween = t, start = at, end = at + t.FullDuration };
            items.Add(item);
            lastInsert = at;
            if (item.end > duration) duration = item.end;
            return this;
        }

        internal Sequence DoJoin(Tween t) { return DoInsert(lastInsert, t); }

        internal Sequence DoPrepend(Tween t)
        {
            if (t == null || !t.active || t.isSequenced) return this;
            DoShift(t.delay + t.FullDuration);
            return DoInsert(0, t);
        }

        internal Sequence DoInsertCallback(float at, TweenCallback callback)
        {
            items.Add(new Item { callback = callback, start = at, end = at });
            if (at > duration) duration = at;
            return this;
        }

        internal Sequence DoShift(float by)
        {
            foreach (var item in items) { item.start += by; item.end += by; }
            lastInsert += by;
            duration += by;
            return this;
        }

        internal override void ApplyRange(float from, float to, int loop)
        {
            if (easeType != Ease.Linear || easeCurve != null)
            {
                from = duration * Eased(from);
                to = duration * Eased(to);
            }
            if (to >= from)
            {
                bool zero = zeroPending;
                zeroPending = false;
                for (int i = 0; i < items.Count && active; i++)
                {
                    var item = items[i];
                    if (item.callback != null)
                    {
                        if ((item.start > from || (item.start == from && zero)) && item.start <= to) Call(item.callback);
                    }
                    else if (item.end >= from && item.start <= to) Move(item, to);
                }
            }
            else
            {
                for (int i = items.Count - 1; i >= 0 && active; i--)
                {
                    var item = items[i];
                    if (item.callback != null)
                    {
                        if (item.start < from && item.start >= to) Call(item.callback);
                    }
                    else if (item.start <= from && item.end >= to) Move(item, to);
                }
            }
        }

        private static void Move(Item item, float to)
        {
            float local = to - item.start;
            item.tween.Goto(local < 0 ? 0 : local);
        }

        internal override void RewindContent()
        {
            for (int i = items.Count - 1; i >= 0; i--)
            {
                var t = items[i].tween;
                if (t == null) continue;
                t.DoRewind(false);
            }
            zeroPending = true;
        }

        internal override void Killed()
        {
            base.Killed();
            foreach (var item in items)
            {
                if (item.tween == null || !item.tween.active) continue;
                item.tween.active = false;
                item.tween.isPlaying = false;
                Call(item.tween.onKill);
            }
        }
    }
}
