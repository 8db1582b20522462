// Stand-in for DOTween's Tween (DG.Tweening): the base of tweeners and sequences. It holds the settings,
// the callbacks and the play state, and moves itself in time (delay, loops of the three loop types,
// completion) when the manager or its parent sequence advances it. Times are in seconds, delay excluded.
using System;
using UnityEngine;
using DG.Tweening.Core;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal object id, target;

        internal float duration, delay, elapsedDelay, elapsed;
        internal int loops = 1, completedLoops;
        internal LoopType loopType = LoopType.Restart;
        internal Ease easeType = Ease.OutQuad;
        internal AnimationCurve easeCurve;
        internal float overshoot = 1.70158f, period;
        internal bool autoKill = true, isIndependentUpdate, isRelative, isFrom;
        internal bool active = true, isPlaying = true, isComplete, startupDone, playedOnce, delayComplete, isSequenced;
        internal TweenCallback onPlay, onStart, onUpdate, onStepComplete, onComplete, onKill;

        internal float FullDuration { get { return loops < 0 ? float.PositiveInfinity : duration * loops; } }

        // Captures the start values (tweeners) the first time the tween is moved.
        internal virtual void Startup() { }

        // Shows the content between two content times of one loop (from -> to), for loop number `loop`.
        internal abstract void ApplyRange(float from, float to, int loop);

        // Puts the content back to its start (content time 0), as a restart loop or Rewind does.
        internal abstract void RewindContent();

        internal float Eased(float t)
        {
            if (easeCurve != null) return easeCurve.Evaluate(duration > 0 ? t / duration : 1f);
            return EaseManager.Evaluate(easeType, t, duration, overshoot, period);
        }

        private int LoopOf(float time)
        {
            if (duration <= 0) return loops > 0 ? loops - 1 : 0;
            int l = (int)(time / duration);
            return loops > 0 && l >= loops ? loops - 1 : l;
        }

        // Content time shown at `pos` seconds into loop `loop` (yoyo plays odd loops backwards).
        private float ContentTime(int loop, float pos)
        {
            return loopType == LoopType.Yoyo && (loop & 1) == 1 ? duration - pos : pos;
        }

        // Moves to `to` seconds (loops included) and fires the callbacks on the way.
        internal void Goto(float to)
        {
            float full = FullDuration;
            if (to > full) to = full;
            if (to < 0) to = 0;
            if (playedOnce && to == elapsed && startupDone) return;
            if (!startupDone) { startupDone = true; Startup(); }
            if (!playedOnce) { playedOnce = true; Call(onPlay); Call(onStart); }
            bool wasComplete = isComplete;
            int fromLoop = LoopOf(elapsed), toLoop = LoopOf(to);
            float cur = ContentTime(fromLoop, Math.Min(duration, elapsed - fromLoop * duration));
            if (toLoop < fromLoop || duration <= 0)
                ApplyRange(cur, ContentTime(toLoop, Math.Min(duration, to - toLoop * duration)), toLoop);
            else
            {
                if (toLoop - fromLoop > 1000) fromLoop = toLoop - 1;
                for (int l = fromLoop; l <= toLoop && active; l++)
                {
                    if (l > fromLoop && loopType != LoopType.Yoyo) { RewindContent(); cur = 0; }
                    float target = ContentTime(l, l == toLoop ? Math.Min(duration, to - l * duration) : duration);
                    ApplyRange(cur, target, l);
                    cur = target;
                    if (l < toLoop) { completedLoops = l + 1; Call(onStepComplete); }
                }
            }
            elapsed = to;
            isComplete = to >= full;
            Call(onUpdate);
            if (isComplete && !wasComplete && active)
            {
                completedLoops = loops;
                isPlaying = false;
                Call(onStepComplete);
                Call(onComplete);
            }
        }

        // One tick of the manager: the delay first, then time.
        internal void Advance(float dt)
        {
            if (!delayComplete)
            {
                elapsedDelay += dt;
                if (elapsedDelay < delay) return;
                dt = elapsedDelay - delay;
                delayComplete = true;
            }
            Goto(elapsed + dt);
        }

        internal void DoRewind(bool includeDelay)
        {
            if (startupDone) RewindContent();
            elapsed = 0;
            completedLoops = 0;
            isComplete = false;
            if (includeDelay) { elapsedDelay = 0; delayComplete = delay <= 0; }
        }

        internal void DoComplete()
        {
            if (!active || isSequenced || loops < 0) return;
            delayComplete = true;
            Goto(FullDuration);
            if (autoKill) DoKill(false);
        }

        internal void DoKill(bool complete)
        {
            if (!active || isSequenced) return;
            if (complete) { DoComplete(); if (!active) return; }
            Killed();
        }

        internal virtual void Killed()
        {
            active = false;
            isPlaying = false;
            TweenManager.Remove(this);
            Call(onKill);
        }

        internal void DoPlay()
        {
            if (!active || isSequenced || isPlaying || isComplete) return;
            isPlaying = true;
            if (playedOnce) Call(onPlay);
        }

        internal void DoPause()
        {
            if (!active || isSequenced || !isPlaying) return;
            isPlaying = false;
        }

        // As DOTween's safe mode: an error in a callback is logged and the tween goes on.
        internal static void Call(TweenCallback callback)
        {
            if (callback == null) return;
            try { callback(); }
            catch (Exception e) { Debug.LogWarning("DOTween: an error inside a tween callback was taken care of: " + e); }
        }
    }
}
