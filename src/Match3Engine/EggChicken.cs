/*
 * Implements an egg block that reports collection under id 32 and plays a crush sequence when hit
 * by a booster, an explosion or a match beside it. A click only plays a climb animation. The block
 * registers itself in the field's item cache for its lifetime. Crush runs at most once per event
 * count. The visual sequence, with input locked, runs only when the collect call accepts the item.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine
{
    public class EggChicken : Block
    {
        public TweenSet FlySet;

        public GameObject Body;
        public SpriteRenderer frontEgg;

        bool isClick = false;

        public void Awake()
        {
            FieldAssistant.main.CacheItem(this);
        }

        public void OnDestroy()
        {
            FieldAssistant.main.RemoveCachedItem(this);
        }

        public override bool ProcessBooster(BoosterType booster)
        {
            return ProcessExplodeIn();
        }

        public override bool ProcessExplodeIn()
        {
            TryCrush();

            return true;
        }

        public override bool ProcessMatchNear(Chip near)
        {
            TryCrush();

            return true;
        }

        public override void TryCrush()
        {
            StartCoroutine(Crush());
        }

        IEnumerator Crush()
        {
            // Repeated hits within the same event are ignored. The stamp below is set whether or
            // not the collect succeeds.
            if (eventCountBorn == SessionAssistant.EventCount)
            {
                yield break;
            }

            eventCountBorn = SessionAssistant.EventCount;

            var logic = SessionAssistant.logic;
            var data = new CollectItemData
            {
                id = 32,
                item = transform,
                bornPos = transform.position,
                prefabName = "chicken_fly_only_root",
                customTweenSet = FlySet
            };

            if (logic.Collect(data))
            {
                ControlAssistant.LockInput();

                PoolManager.Instance.EggChickenCrushEffect_Pool.GetObject().Spawn(null, transform.position);
                Body.SetActive(false);
                // The sorting order is raised by 700 for the fly-out and lowered by the same
                // amount below, so the two changes must stay paired.
                frontEgg.sortingOrder += 700;
                AudioAssistant.Shot("StoneCrush", 2);

                // Each wait is a sixth of FlySet.Duration. For a 1.2 s duration the sequence takes
                // 0.2 + 0.05 + 0.2 = 0.45 s.
                yield return new WaitForSeconds(FlySet.Duration / 6);

                stateAnimator.SetTrigger("RestartJump");
                yield return new WaitForSeconds(0.05f);

                Body.SetActive(true);
                yield return new WaitForSeconds(FlySet.Duration / 6);

                frontEgg.sortingOrder -= 700;
                ControlAssistant.UnlockInput();
            }
        }

        public override void OnClick()
        {
            // Clicks during the 0.75 s climb are ignored.
            if (!isClick)
                StartCoroutine(Click());
        }

        IEnumerator Click()
        {
            isClick = true;

            stateAnimator.SetTrigger("RestartClimb");

            yield return new WaitForSeconds(0.75f);

            isClick = false;
        }
    }
}
