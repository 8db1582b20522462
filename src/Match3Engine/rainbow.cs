/*
 * Implements the rainbow powerup. When its chip is destroyed, it picks a random slot on the field
 * and strikes every chip sharing that slot's chip id. The strike coroutine explodes the rainbow's
 * own slot and gathers the eligible targets. It locks their matching, fires lightning at them one
 * after another, and collects the rainbow through the level logic. After the lightning fades, it
 * restores matching and matches every target slot together with the rainbow's own. Pool entry and
 * exit reset the lock flags, the animations and the field's rainbow list.
 */
using System.Collections;
using System.Collections.Generic;
using Match3Engine;
using UnityEngine;

namespace Match3Engine
{
    public class Rainbow : ChipBehaviour
    {
        public SpriteRenderer Sr;

        public Sprite[] sprites;

        private Chip chip;

        /// <summary>
        /// Holds the chip id chosen for the current strike; only chips with this id are struck.
        /// </summary>
        private int _actId; //Id в котором можно делать уничтожение

        /// <summary>
        /// Holds the session event count at spawn; Awake sets it and OnPoolExit refreshes it.
        /// </summary>
        private int birth; //Рождение радуги

        public float LightningBornDelay = 0.1f;

        public float LightningLifeTime = 1f;

        public Color LightningColor = Color.white;

        void Awake()
        {
            if (!Sr) Sr = GetComponentInChildren<SpriteRenderer>();

            chip = GetComponent<Chip>();
            chip.lockMatch = true;
            chip.lockReplace = true;
            chip.powerup = Chip.PowerupType.Rainbow;

            birth = SessionAssistant.EventCount; //Номер события рождения радуги

            AudioAssistant.Shot("CreateBomb", 0.5f);
            FieldAssistant.main.CacheItem(this);

            chip.DestroyChipAction += () => { DestroyChipFunction(); };
        }

        void OnDestroy()
        {
            matching = false;
            FieldAssistant.main.RemoveCachedItem(this);
        }

        void Start()
        {
            // Setting lockDestroy in Start, after Awake, keeps the rainbow locked against
            // destruction from its first frame on the board.
            chip.lockDestroy = true;
            chip.animController.PlayQueued("IdleAnim");
        }

        public override Chip GetChip()
        {
            return chip;
        }

        void DestroyChipFunction()
        {
            var allSlotsForChip = FieldAssistant.main.allSlotsForChip;
            var slot = allSlotsForChip[Random.Range(0, allSlotsForChip.Count)];  
            var temp = slot.GetChip();
            // The strike runs only if the chosen slot holds a chip that can be destroyed; a locked
            // chip there cancels the destroy through destroing.
            if (temp != null && !temp.lockDestroy)
                ActivateForChips(temp.id);
            else if (temp != null) chip.destroing = false;
        }

        /// <summary>
        /// Public so callers can strike a given id directly; it sets destroing before starting the
        /// strike.
        /// </summary>
        public void ActivateForChips(int id)
        {
            _actId = id;
            chip.destroing = true;
            StartCoroutine(ActivateForChipsRoutine());
        }

        IEnumerator ActivateForChipsRoutine()
        {
            // A rainbow without a slot is destroyed at once with no strike.
            if (chip.parentSlot == null)
            {
                Destroy(gameObject);
                yield break;
            }

            var slot = chip.parentSlot.slot;
            matching = true;

            int slot_x = slot.x;
            int slot_y = slot.y;
            FieldAssistant.main.GetSlot(slot_x, slot_y).ProcessExplode();
            chip.ParentRemove();

            var wait_sound = new WaitForSeconds(0.5f);
            // With the default 1s lifetime this wait lasts 0.5s; together with the 0.5s sound
            // wait, the final matching starts one full lightning lifetime after the strikes
            // finish.
            var wait_fade = new WaitForSeconds(LightningLifeTime - 0.5f);
            var wait_born = new WaitForSeconds(LightningBornDelay);

            // The chip list is copied to an array so changes to the field's list during the yields
            // below do not affect this loop.
            var allChips = FieldAssistant.main.allChips.ToArray(); //чипы для радуги

            var matchChips = new Dictionary<Chip, bool>();
            var slotList = new List<Slot>();
            var lightningList = new List<SmoothLightning>();
            var defeatList = new List<GameObject>();
            var prevAnims = new Dictionary<Chip, string>();

            foreach (var c in allChips) //проходка по чипам, которые нужно убить
            {
                // A target needs the chosen id and a settled slot that is not waiting for a chip
                // and has no block or honey over it.
                if (c.id == _actId && c.parentSlot && c.parentSlot.slot &&
                    c.parentSlot.slot.waitChip <= 0 && !c.parentSlot.slot.GetBlock() &&
                    !c.parentSlot.slot.GetHoney())
                {
                    slotList.Add(c.parentSlot.slot);
                    matchChips.Add(c, c.lockMatch);
                    // The original lockMatch value is saved in matchChips and put back before the
                    // final matching.
                    c.lockMatch = true; //отключаем детонацию в комбо
                }
            }

            // Targets are ordered by falling angle from straight up, as seen from the rainbow; a
            // slot below (180 degrees) comes before one to the side (90) and then one above (0).
            // The int cast treats angles less than 1 degree apart as equal.
            slotList.Sort((a, b) => (int) (Vector2.Angle(Vector2.up, new Vector2(b.x - slot_x, b.y - slot_y))
                                           - Vector2.Angle(Vector2.up, new Vector2(a.x - slot_x, a.y - slot_y))));

            foreach (var s in slotList)
            {
                defeatList.Add(PoolManager.Instance.RainbowChipsDefeatEffect_Pool.GetObject().Spawn(null, transform.position)
                    .gameObject);
                var anim = !s.GetChip() ? null : s.GetChip().GetComponent<Animation>();
                if (anim)
                {
                    // Stores the clip that was playing, or null, so the chip's animation can be
                    // restored if it survives.
                    prevAnims.Add(s.GetChip(), !anim.isPlaying ? null : Utils.GetCurrAnimationName(anim));
                    anim.Play("DefeatAnim");
                }

                var lightning = PoolManager.Instance.RainbowLightning_Pool.GetObject()
                    .Spawn(null, transform, s.transform);
                // With no lightning object, the slot stays a target but gets no lightning and no
                // delay.
                if (!lightning)
                    continue;

                lightningList.Add(lightning);
                InvokeHelper.Invoke(lightning.Fade, LightningLifeTime);

                // Strikes are spaced by LightningBornDelay, so 5 targets at 0.1s take about 0.5s.
                yield return wait_born;
            }

            PoolManager.Instance.RainbowCrushEffect_Pool.GetObject().Spawn(null, transform.position);

            SessionAssistant.logic.CollectEnergy(1, this);
            var cLogic = SessionAssistant.logic;
            var crushData = new CollectItemData
            {
                id = 25,
                bornPos = transform.position,
                item = transform,
                simple = true
            };
            cLogic.Collect(crushData); //Собираем радугу

            yield return wait_sound;
            yield return wait_fade;

            // The rainbow's own slot joins the list, so it is matched together with the targets.
            slotList.Add(slot);

            foreach (var t in defeatList)
            {
                Destroy(t);
            }

            // The locks are restored before ProcessMatch, so each chip is matched with its
            // original setting.
            foreach (var keyValuePair in matchChips)
            {
                if (keyValuePair.Key != null)
                    keyValuePair.Key.lockMatch = keyValuePair.Value;
            }
            
            foreach (var slotPair in slotList)
                slotPair.ProcessMatch(true);
            
            foreach (var keyValuePair in prevAnims)
            {
                // Chips that no longer exist or are being destroyed are skipped, and only the
                // survivors get their earlier animation back.
                if (!keyValuePair.Key || keyValuePair.Key.IsDestroing)
                    continue;
                if (string.IsNullOrEmpty(keyValuePair.Value))
                    keyValuePair.Key.GetComponent<Animation>().Stop();
                else
                    keyValuePair.Key.GetComponent<Animation>().Play(keyValuePair.Value);
            }

            matching = false;
            Despawn();
        }

        public override void OnPoolEnter()
        {
            base.OnPoolEnter();

            // Stopping coroutines aborts any strike still in progress when the rainbow returns to
            // the pool.
            StopAllCoroutines();

            matching = false;
            chip.animController.Stop();
            FieldAssistant.main.allRainbows.Remove(this);
        }

        public override void OnPoolExit()
        {
            base.OnPoolExit();

            birth = SessionAssistant.EventCount;

            chip.lockMatch = true;
            chip.lockReplace = true;
            chip.lockDestroy = true;
            // The appear animation plays first and the idle animation is queued after it.
            chip.animController.Play("AppearAnim");
            chip.animController.PlayQueued("IdleAnim");
            FieldAssistant.main.allRainbows.Add(this);
        }
    }
}
