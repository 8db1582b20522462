/*
 * Toy chip that cannot be destroyed, matched or swapped; a destroy request only clears destroing.
 * It leaves the board only through a collector slot. Update waits until the chip rests exactly on
 * its slot, that slot has a collector, and gravity is allowed, then starts a coroutine that hands
 * it to the level's collect logic. The pool hooks reapply the locks and keep the per-id lists in
 * FieldAssistant.main.allToys in step.
 */
using System.Collections;
using System.Collections.Generic;
using Match3Engine;
using Spine.Unity;
using UnityEngine;

namespace Match3Engine
{
    public class Toy : ChipBehaviour
    {
        public TweenSet FlySet;
        public SpriteRenderer Sr;
        public Sprite[] sprites;
        private Chip chip;

        public SkeletonAnimation Skeleton;
        
        void Awake ()
        {
            if (!Sr)
            {
                Sr = GetComponentInChildren<SpriteRenderer>();
            }
            chip = GetComponent<Chip> ();

            chip.lockDestroy = true;
            chip.lockMatch = true;
            chip.lockReplace = true;
            chip.chipType = "Toy";
            chip.bonus = Chip.BonusType.Bonus;

            chip.DestroyChipAction += () => { DestroyChipFunction(); };

            // In debug mode, any attempt to hide a toy is logged as an error.
            if (ResourceManager.GetGeneralSettings().DebugMode)
                chip.HideChipAction += () => { Debug.LogError("Hide Toy chip!"); };
        }

        void OnDestroy ()
        {
            matching = false;
            FieldAssistant.main.allToys[chip.id].Remove(this);
        }

        void LateUpdate()
        {

        }

        void Update ()
        {
            // Exact position equality means the toy must have settled in its slot; matching, set
            // first in CollectChipFunction, keeps Update from starting a second coroutine every
            // frame.
            if (!matching && chip.parentSlot && transform.position == chip.parentSlot.transform.position && !chip.swappingAnim && chip.parentSlot.slot && chip.parentSlot.slot.GetCollector() && SessionAssistant.Instance.CanIGravity())
            {
                StartCoroutine(CollectChipFunction());
            }
        }

        public override Chip GetChip ()
        {
            return chip;
        }

        /// <summary>
        /// Destruction is refused: clearing destroing leaves the toy in place and lets it be
        /// targeted again.
        /// </summary>
        public void DestroyChipFunction ()
        {
            chip.destroing = false;
        }

        IEnumerator CollectChipFunction ()
        {
            matching = true;

            // Collection starts one frame after the trigger.
            yield return null;
            CollectLevelLogic collectLogic = SessionAssistant.logic;
            if (collectLogic.Collect(new CollectItemData
            {
                id = chip.id,
                item = this.transform,
                bornPos = Skeleton.transform.position,

                upScale = 0.7F,

                concreteSpriteRenderer = concreteSpriteRenderer
            }))
            {
                matching = false;
                chip.ParentRemove ();

                Despawn();
                yield break;
            }
            else
            {
                AudioAssistant.Shot("ToyBottom", 0.5f);
                if (ResourceManager.GetGeneralSettings().DebugMode)
                    Debug.Log("<color=red>Error - Not Collect Toy!</color>");
            }

            // After a refusal matching is cleared, so Update tries again on a later frame while
            // the conditions still hold.
            matching = false;
        }

        public override void OnPoolEnter()
        {
            base.OnPoolEnter();
            matching = false;
            chip.animController.Stop ();
            // Cancels a pending collection before the toy is pooled.
            StopAllCoroutines();
            FieldAssistant.main.allToys[chip.id].Remove(this);
        }

        public override void OnPoolExit()
        {
            base.OnPoolExit();
            chip.lockDestroy = true;
            chip.lockMatch = true;
            chip.lockReplace = true;
            chip.bonus = Chip.BonusType.Bonus;
            chip.animController.Play ("FadeInAnim");

            FieldAssistant.main.allToys[chip.id].Add(this);
        }
    }
}
