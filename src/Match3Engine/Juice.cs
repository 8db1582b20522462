/*
 * Drives a collectable juice chip that cannot be destroyed, matched or replaced and leaves the
 * board only by being collected. Each frame, Update checks whether the chip rests exactly on a
 * slot that has a collector while gravity is allowed, and if so starts one collection attempt. The
 * pool callbacks reset and re-arm the chip and keep FieldAssistant.main.allJuices in step with the
 * juices in play.
 */
using System.Collections;
using UnityEngine;

namespace Match3Engine {
    public class Juice : ChipBehaviour {
        public SpriteRenderer Sr;
        public Sprite[] sprites;

        private Chip chip;
        private bool _doubleCollectBlock;

        private void Awake() {
            if (!Sr) {
                Sr = GetComponentInChildren<SpriteRenderer>();
            }

            chip = GetComponent<Chip>();
            chip.lockDestroy = true;
            chip.lockMatch = true;
            chip.lockReplace = true;

            chip.chipType = "Juice";
            chip.bonus = Chip.BonusType.Bonus;

            FieldAssistant.main.CacheItem(this);

            chip.DestroyChipAction += () => { DestroyChipFunction(); };
        }

        private void OnDestroy() {
            matching = false;
            FieldAssistant.main.RemoveCachedItem(this);
        }

        /// <summary>
        /// Exact position equality makes the check wait until a fall has placed the chip precisely
        /// on its slot.
        /// </summary>
        private void Update() {
            if (chip.parentSlot
                && transform.position == chip.parentSlot.transform.position
                && !chip.swappingAnim
                && chip.parentSlot.slot
                && chip.parentSlot.slot.GetCollector()
                && SessionAssistant.Instance.CanIGravity()
                && !_doubleCollectBlock) {
                StartCoroutine(CollectChipFunction());
            }
        }

        public override Chip GetChip() {
            return chip;
        }

        /// <summary>
        /// Only resets destroing; together with lockDestroy, a destroy request has no other effect
        /// here.
        /// </summary>
        public void DestroyChipFunction() {
            chip.destroing = false;
        }

        /// <summary>
        /// The block flag is flipped to true before the 0.1 second wait, so Update cannot start a
        /// second attempt. After a failed Collect it stays set, and only OnPoolEnter clears it.
        /// </summary>
        private IEnumerator CollectChipFunction() {
            matching = true;
            _doubleCollectBlock = !_doubleCollectBlock;
            yield return new WaitForSeconds(0.1f);

            var logic = SessionAssistant.logic;
            {
                var data = new CollectItemData {
                    id = chip.id,
                    item = transform,
                    bornPos = transform.position,
                    upScale = 0.7f,
                    concreteSpriteRenderer = concreteSpriteRenderer
                };

                if (logic.Collect(data)) {
                    matching = false;
                    chip.ParentRemove();
                    Despawn();

                    yield break;
                }
            }

            AudioAssistant.Shot("JamBottom", 0.5f);

            if (ResourceManager.GetGeneralSettings().DebugMode) {
                Debug.Log("<color=red>Error - Not Collect Juice!</color>");
            }

            matching = false;
        }

        public override void OnPoolEnter() {
            base.OnPoolEnter();

            matching = false;
            _doubleCollectBlock = false;
            chip.animController.Stop();
            StopAllCoroutines();

            FieldAssistant.main.allJuices.Remove(this);
        }

        /// <summary>
        /// Reapplies the locks on reuse from the pool; bonus is set to None here, while Awake sets
        /// Bonus.
        /// </summary>
        public override void OnPoolExit() {
            base.OnPoolExit();

            chip.lockDestroy = true;
            chip.lockMatch = true;
            chip.lockReplace = true;
            chip.bonus = Chip.BonusType.None;

            chip.animController.Play("FadeInAnim");
            FieldAssistant.main.allJuices.Add(this);
        }
    }
}
