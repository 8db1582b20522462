// Stand-in for DOTween's tween manager and its hidden component (DG.Tweening.Core): the root tweens
// live in a list and move in the Update of a hidden MonoBehaviour on "[DOTween]" (kept across scenes),
// by Time.deltaTime, or Time.unscaledDeltaTime for SetUpdate(true). As DOTween's safe mode, a tween
// whose target was destroyed, or whose setter throws, is killed.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening.Core
{
    public class DOTweenComponent : MonoBehaviour
    {
        private void Update()
        {
            TweenManager.Update(Time.deltaTime, Time.unscaledDeltaTime);
        }

        internal IEnumerator WaitForCompletion(Tween t)
        {
            while (t.active && !t.isComplete) yield return null;
        }
    }

    internal static class TweenManager
    {
        private static readonly List<Tween> tweens = new List<Tween>();
        private static DOTweenComponent instance;

        internal static DOTweenComponent Instance
        {
            get
            {
                if (instance == null)
                {
                    // A new component means a new run (Host.Reset destroyed the old one): old tweens go.
                    tweens.Clear();
                    var go = new GameObject("[DOTween]");
                    UnityEngine.Object.DontDestroyOnLoad(go);
                    instance = go.AddComponent<DOTweenComponent>();
                }
                return instance;
            }
        }

        internal static T Add<T>(T t) where T : Tween
        {
            _ = Instance;
            tweens.Add(t);
            return t;
        }

        internal static void Remove(Tween t) { tweens.Remove(t); }

        internal static List<Tween> Roots(object targetOrId, object id)
        {
            var found = new List<Tween>();
            foreach (var t in tweens)
            {
                if (targetOrId != null && !Equals(t.target, targetOrId) && !Equals(t.id, targetOrId)) continue;
                if (id != null && !Equals(t.id, id)) continue;
                found.Add(t);
            }
            return found;
        }

        internal static void Update(float deltaTime, float unscaledDeltaTime)
        {
            foreach (var t in tweens.ToArray())
            {
                if (!t.active || !t.isPlaying || t.isSequenced) continue;
                var o = t.target as UnityEngine.Object;
                if (!ReferenceEquals(o, null) && o == null) { t.DoKill(false); continue; }
                float dt = (t.isIndependentUpdate ? unscaledDeltaTime : deltaTime);
                try
                {
                    t.Advance(dt);
                }
                catch (Exception e)
                {
                    Debug.LogWarning("DOTween: a tween's target or setter failed; the tween is killed: " + e.Message);
                    t.DoKill(false);
                    continue;
                }
                if (t.isComplete && t.autoKill) t.DoKill(false);
            }
        }
    }
}
