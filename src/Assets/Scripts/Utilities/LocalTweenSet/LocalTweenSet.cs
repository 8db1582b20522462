using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Utilities.LocalTweenSet
{
    /// <summary>
    /// A tween set kept inside a component (not an asset): Apply moves the target to
    /// Args.TargetPos over duration and fades the given image in.
    /// </summary>
    [Serializable]
    public class LocalTweenSet
    {
        public class Args
        {
            public Vector3? TargetPos;
            public Image Image;
        }

        public float duration = 0.5f;
        public Ease ease = Ease.OutQuad;

        public Sequence Apply(Transform target, Args args = null)
        {
            var seq = DOTween.Sequence();
            if (args != null && args.TargetPos.HasValue)
                seq.Append(target.DOMove(args.TargetPos.Value, duration).SetEase(ease));
            else
                seq.AppendInterval(duration);
            if (args != null && args.Image)
                seq.Join(args.Image.DOFade(1f, duration));
            return seq;
        }
    }
}
