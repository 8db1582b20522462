/*
 * Holds a board slot's chip and handles taps on it in the match-3 field. SetChip moves a chip into
 * this slot and mirrors chip ids into FieldAssistant.main.field.chips, with -1 for an empty cell.
 * A tap runs OnClickRoutine, which passes a chain of guards (finished level, cannon bomb,
 * boosters, egg blocks, locks, booster chips), then either fires the chip's powerup or collapses
 * the path from FindWayForSlot into this slot, spending one move either way. The per-slot isLocked
 * flag keeps a second tap from starting until the session can wait again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

namespace Match3Engine
{
    public class SlotForChip : MonoBehaviour
    {
        /// <summary>
        /// Raised after a matched path is processed, with the number of slots in that path.
        /// </summary>
        public static Action<int> OnMatchTiles;

        public Chip chip;
        public Slot slot;

        private bool isLocked;
        private bool _isTimerBomb;

        /// <summary>
        /// Neighbouring slot on the given side, taken from the attached Slot.
        /// </summary>
        public Slot this[Side index]
        {
            get
            {
                return slot.GetNearSlot(index);
            }
        }
        void Awake()
        {
            slot = GetComponent<Slot>();
            FieldAssistant.main.allSlotsForChip.Add(this);
            isLocked = false;
        }

        void OnDestroy()
        {
            FieldAssistant.main.allSlotsForChip.Remove(this);
        }

        public Chip GetChip()
        {
            return chip;
        }

        /// <summary>
        /// Keeps each chip in one slot: a chip already here loses its parent and remembers this
        /// slot as prevSlot, and the incoming chip's old slot is emptied. Example: chip id 7 moving
        /// from (2,3) to this slot at (2,4) leaves field cell (2,3) at -1, sets (2,4) to 7 and adds
        /// one to its distenscount. Every call, null included, bumps the session change counter.
        /// </summary>
        public void SetChip(Chip c)
        {
            if (chip)
            {
                chip.prevSlot = this;
                chip.parentSlot = null;
            }
            chip = c;
            MonoSingleton<SessionAssistant>.Instance.changes++;
            if (chip == null)
            {
                FieldAssistant.main.field.chips[slot.x, slot.y] = -1;
                return;
            }

            chip.transform.parent = transform;

            if (chip.parentSlot) {
                chip.prevSlot = chip.parentSlot;
                chip.parentSlot.chip = null;
                FieldAssistant.main.field.chips[chip.parentSlot.slot.x, chip.parentSlot.slot.y] = -1;
            }

            chip.parentSlot = this;
            chip.distenscount++;
            FieldAssistant.main.field.chips[slot.x, slot.y] = chip.id;
        }

        /// <summary>
        /// EventCount is counted even when the level is finished and the tap is ignored.
        /// </summary>
        public void OnClick()
        {
            SessionAssistant.EventCount++;
            if (SessionAssistant.logic.IsFinished)
                return;

            StartCoroutine(OnClickRoutine());
        }

        /// <summary>
        /// The || chain stops at the first booster that applies, so earlier entries take precedence
        /// over later ones.
        /// </summary>
        private bool IsApplyBooster()
        {
            return SessionAssistant.logic.ApplyChipBooster(slot)
            || SessionAssistant.logic.ApplyBoost(BoosterType.Lasso, slot)
            || SessionAssistant.logic.ApplyBoost(BoosterType.MowingMachine, slot)
            || SessionAssistant.logic.ApplyBoost(BoosterType.Bull, slot)
            || SessionAssistant.logic.ApplyBoost(BoosterType.Mole, slot)
            || SessionAssistant.logic.ApplyBoost(BoosterType.Mill, slot)
            || SessionAssistant.logic.ApplyBoost(BoosterType.Beehive, slot);
        }

        IEnumerator OnClickRoutine()
        {
            // A tap is ignored while this slot's previous tap is still running.
            if (isLocked)
                yield break;

            if (!slot)
                yield break;

            if (!MonoSingleton<SessionAssistant>.Instance.CanIBlast2())
                yield break;

            if (SessionAssistant.logic.IsCompleteWithoutFly)
                yield break;

            if (MonoSingleton<SessionAssistant>.Instance.CannonBomb > 0)
                yield break;

            if (IsApplyBooster())
                yield break;

            if (slot.GetBlock())
            {
                EggChicken egg = slot.GetBlock() as EggChicken;
                if (egg)
                {
                    slot.GetBlock().OnClick();
                    yield break;
                }
            }

            if (!chip)
            {
                MonoSingleton<SessionAssistant>.Instance.RestartHint();
                yield break;
            }

            if (slot.GetLock())
            {
                StartCoroutine(PlayLockedAnim());
                yield break;
            }

            IBoostApplierChip boostBeh = chip.ChipBehaviour as IBoostApplierChip;
            if (boostBeh != null)
            {
                MonoSingleton<SessionAssistant>.Instance.SelectBoosterChip(boostBeh);
                yield break;

            }

            if (SessionAssistant.logic.SelectedBoosterSourceChip != null)
                yield break;

            // A powerup spends a move and skips the path search, going straight to the wait below.
            if (chip.ActivatePowerup())
            {
                SessionAssistant.MovesCount--;
                isLocked = true;
            }
            else
            {
                // No match path from this slot: the chip plays its locked animation and the hint
                // restarts, with no move spent.
                List<Slot> way = slot.FindWayForSlot();
                if (way == null)
                {
                    StartCoroutine(PlayLockedAnim());
                    MonoSingleton<SessionAssistant>.Instance.RestartHint();
                    yield break;
                }


                // When any chip on the path has one of these ids, input is locked through
                // ControlAssistant until the wait at the end of the routine.
                _isTimerBomb = way.FindAll(s =>
                {
                    var c = s.GetChip();
                    return c != null && (c.id == 61 || c.id == 64 || c.id == 63 || c.id == 60 || c.id == 62 || c.id == 65);
                }).Count > 0;

                if (_isTimerBomb)
                    ControlAssistant.LockInput();

                // A copy, so chips flagged discountedInBoostWays are left out of the collapse
                // animation while every slot on the path is still processed below.
                List<Slot> boostWay = new List<Slot>(way);
                //порядок важен
                boostWay.RemoveAll(s =>
                {
                    var c = s.GetChip();
                    return c != null && c.discountedInBoostWays;
                });

                float dur = AnimationAssistant.main.AnimateCollapseChipsToBooster(boostWay, slot.x, slot.y);

                // Held up for the animation's duration and lowered once the chips have collapsed
                // into this slot.
                slot.waitChip++;

                foreach (Slot s in way)
                {
                    s.ProcessMatch();
                }

                if (OnMatchTiles != null)
                    OnMatchTiles(way.Count);

                SessionAssistant.MovesCount--;
                isLocked = true;

                yield return new WaitForSeconds(dur);

                AnimationAssistant.main.CollapseChipsToBooster(boostWay, slot.x, slot.y);
                slot.waitChip--;
            }

            // Polled once per frame until the session reports it can wait; only then is input
            // unlocked and this slot accepts taps again.
            while (!MonoSingleton<SessionAssistant>.Instance.CanIWait())
                yield return 0;

            if (_isTimerBomb)
                ControlAssistant.UnlockInput();

            isLocked = false;
            MonoSingleton<SessionAssistant>.Instance.RestartHint();
        }

        /// <summary>
        /// The chip is kept in a local and checked after the animation, since it may have been
        /// destroyed meanwhile.
        /// </summary>
        IEnumerator PlayLockedAnim()
        {
            if (!chip)
                yield break;

            Chip c = chip;

            AudioAssistant.Shot("ChipLocked", 0.5f);
            c.animController.PlayQueued("LockedAnim");

            yield return Utils.WaitForAnimation(c.animController);

            if (c)
            {
                c.animController.Stop();
                c.ResetChipTransform();
            }
        }
    }
}
