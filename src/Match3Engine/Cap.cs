/*
 * Implements a cap chip that, when destroyed, grants extra moves equal to MovesCount. Awake
 * configures the chip and hooks its destroy action to a coroutine. That coroutine plays the crush
 * animation, applies the ExtraMoves goods through the level logic, and then returns the object to
 * the pool. Pool entry and exit keep it in the field's item cache.
 */
using Match3Engine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine
{
    public class Cap : ChipBehaviour
    {
        public SpriteRenderer Sr;

        public int LockPower;

        public int MovesCount;

        public Sprite[] sprites;

        private Chip chip;

        void Awake()
        {
            if (!Sr) Sr = GetComponentInChildren<SpriteRenderer>();

            chip = GetComponent<Chip>();
            // The chip cannot be matched, swapped or replaced, but it stays friable, so it can
            // only leave the board through its destroy action.
            chip.chipType = "FM";
            chip.lockMatch = true;
            chip.lockSwap = true;
            chip.lockReplace = true;
            chip.friable = true;
            chip.bonus = Chip.BonusType.Bonus;

            FieldAssistant.main.CacheItem(this);

            chip.DestroyChipAction += () => { StartCoroutine(DestroyChipFunction()); };
        }

        void OnDestroy()
        {
            matching = false;
            FieldAssistant.main.RemoveCachedItem(this);
        }

        public override Chip GetChip()
        {
            return chip;
        }

        /// <summary>
        /// Picks the sprite from the move count, with index MovesCount minus 1; MovesCount 3 shows
        /// sprites[2], and a count of 0 or one above the array size leaves the sprite unchanged.
        /// </summary>
        public void Initialize()
        {
            if (MovesCount - 1 >= 0 && MovesCount - 1 < sprites.Length) Sr.sprite = sprites[MovesCount - 1];
        }

        IEnumerator DestroyChipFunction()
        {
            // A destroy-locked chip cancels the pending destroy by clearing the destroing flag,
            // and the cap stays on the board.
            if (chip.lockDestroy)
            {
                chip.destroing = false;
                yield break;
            }

            matching = true;

            chip.animController.Play("DestroyAnim");

            AudioAssistant.Shot("ChipCrush", 0.5f);

            yield return new WaitForSeconds(0.1f);

            var cLogic = SessionAssistant.logic;

            var capData = new ExtraMoves
            {
                Count = MovesCount
            };

            // The level logic receives the cap's MovesCount as ExtraMoves goods.
            cLogic.ApplyGoods(capData);
            
            matching = false;
            chip.ParentRemove();

            // The cap is already detached from its slot here, and despawning waits until the
            // destroy animation finishes.
            var wait_anim = new WaitWhile(() => chip.animController.isPlaying);
            yield return wait_anim;

            Despawn();
        }

        public override void OnPoolEnter()
        {
            base.OnPoolEnter();

            matching = false;
            chip.animController.Stop();
            // Stopping coroutines here keeps a destroy sequence still in progress from running on
            // an object that is back in the pool.
            StopAllCoroutines();
            FieldAssistant.main.RemoveCachedItem(this);
        }

        public override void OnPoolExit()
        {
            base.OnPoolExit();

            chip.lockMatch = true;
            chip.lockSwap = true;
            chip.lockReplace = true;
            chip.friable = true;
            chip.bonus = Chip.BonusType.None;

            FieldAssistant.main.CacheItem(this);
        }
    }
}
