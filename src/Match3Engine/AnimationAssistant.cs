using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace Match3Engine
{
    /// <summary>
    /// The puzzle's tweens: chips collapsing into a new booster, collected items flying to their
    /// goal on the HUD, coins and energy flying, and blasts pushing chips away. Each returns the
    /// seconds it takes so callers can wait for it.
    /// </summary>
    public class AnimationAssistant : MonoBehaviour
    {
        [System.Serializable]
        public class CollectionTweeningSettings
        {
            public float TimeOffsetForTaskEffect = 0.1f;
            public float TargetTaskBounceDuration = 0.3f;
            public AnimationCurve TargetTaskBounceScaleX = new AnimationCurve();
            public AnimationCurve TargetTaskBounceScaleY = new AnimationCurve();
            public AnimationCurve TargetTaskBounceRotation = new AnimationCurve();
            public AnimationCurve TargetTaskBounceMoveX = new AnimationCurve();
            public AnimationCurve TargetTaskBounceMoveY = new AnimationCurve();
        }

        public static AnimationAssistant main;

        public float collapseDuration = 0.2f;
        public float flySpeed = 10f;
        public CollectionTweeningSettings CollectionTweening = new CollectionTweeningSettings();
        public LocalTweenSet CannonBombBallsFlySet = new LocalTweenSet();
        public TweenSet TournamentScoreReceivedSet;
        public TweenSet TournamentScoreCountPumpSet;

        private void Awake()
        {
            main = this;
            if (!TournamentScoreReceivedSet)
                TournamentScoreReceivedSet = ScriptableObject.CreateInstance<TweenSet>();
            if (!TournamentScoreCountPumpSet)
                TournamentScoreCountPumpSet = ScriptableObject.CreateInstance<TweenSet>();
        }

        private float FlyTime(Vector3 from, Vector3 to)
        {
            return Mathf.Max(0.1f, Vector3.Distance(from, to) / flySpeed);
        }

        /// <summary>
        /// The chips of a group that makes a booster slide to the tapped cell; gives the seconds.
        /// </summary>
        public float AnimateCollapseChipsToBooster(List<Slot> way, int x, int y)
        {
            if (way.Count < 5)
                return 0f;
            var target = FieldAssistant.main.GetSlot(x, y).transform.position;
            foreach (var s in way)
            {
                var c = s.GetChip();
                if (c && !(s.x == x && s.y == y))
                {
                    c.isCollapsedIntoBooster = true;
                    c.transform.DOMove(target, collapseDuration);
                }
            }
            SessionAssistant.AnimateForSeconds(collapseDuration);
            return collapseDuration;
        }

        /// <summary>
        /// After the collapse: a group of five or more leaves a booster in the tapped cell.
        /// </summary>
        public void CollapseChipsToBooster(List<Slot> way, int x, int y)
        {
            int type = FieldAssistant.main.GetBonusExploidTypeForWayCount(way.Count);
            if (type > 0 && !FieldAssistant.main.GetChip(x, y))
                FieldAssistant.main.AddPowerup(x, y, type);
        }

        public float CollectChipFlyTo(Transform item, Vector3 target)
        {
            float t = FlyTime(item.position, target);
            item.DOMove(target, t);
            return t;
        }

        public float CollectFlyByTweenset(Transform item, Vector3 target, TweenSet set)
        {
            return set.Apply(item, new TweenSet.Args { TargetPos = target }).Duration();
        }

        /// <summary>
        /// An element pushed off with speed, then flying to the goal with a pop in scale.
        /// </summary>
        public float CollectElemFlyTo(Transform item, Vector3 target, Vector3 speed, float drag, float delay, float flyTime, float upScale, bool fade = false, int sortingOrder = 0)
        {
            var seq = DOTween.Sequence();
            seq.Append(item.DOMove(item.position + speed, delay * 0.5f));
            seq.Join(item.DOScale(item.localScale * upScale, delay * 0.5f));
            seq.Append(item.DOMove(target, flyTime));
            return seq.Duration();
        }

        public float CollectCoinFlyTo(Transform item, Vector3 target, Vector3 speed, float acceleration)
        {
            return CollectElemFlyTo(item, target, speed, 0f, 0.3f, FlyTime(item.position, target) * 8f / Mathf.Max(1f, acceleration), 1f);
        }

        public Sequence CollectEnergyFlyTo(Transform item, Vector3 target, int index)
        {
            var seq = DOTween.Sequence();
            seq.AppendInterval(0.05f * index);
            seq.Append(item.DOMove(target, FlyTime(item.position, target)));
            return seq;
        }

        /// <summary>
        /// A blast: chips within radius are pushed away from the centre and come back.
        /// </summary>
        public void Explode(Vector3 center, float radius, float force, float duration)
        {
            foreach (var c in FieldAssistant.main.allChips)
            {
                if (!c || !c.artRoot || c.destroing)
                    continue;
                var d = c.transform.position - center;
                if (d.magnitude == 0 || d.magnitude > radius)
                    continue;
                var push = d.normalized * Mathf.Min(0.3f, force * 0.01f / d.magnitude);
                c.artRoot.transform.DOLocalMove(push, duration * 0.5f).SetLoops(2, LoopType.Yoyo);
            }
            SessionAssistant.AnimateForSeconds(duration);
        }
    }
}
