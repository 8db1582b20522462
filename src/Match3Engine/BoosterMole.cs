/*
 * Removes every chip sharing the tapped standard chip's colour, with a mole animation on the HUD.
 * The routine shows the mole and hides the gun for 3 s. After a further 1.25 s it processes all
 * same-coloured slots, showing a flying copy of each unlocked chip inside the mole effect, and
 * then brings the gun back. Input and chip flying are disabled from the start of the animation
 * until the routine ends.
 */
using Match3Engine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Match3Engine
{
    public class BoosterMole : BoosterBase
    {
        public override void Init()
        {
            boosterType = BoosterType.Mole;
        }

        protected override IEnumerator ApplyBoosterRoutine(Slot slot, UnityAction callback)
        {
            // Deselected before the chip check, so an empty slot still deselects the booster
            // without locking input.
            SessionAssistant.logic.DeselectBooster(boosterType);

            Chip chip = slot.GetChip();

            if (chip == null)
            {
                yield break;
            }

            AudioAssistant.Shot("BoosterMoleActivate", 0.5f);

            ControlAssistant.LockInput();
            CollectLevelLogic.canFlyChip = false;

            SessionAssistant.EventCount++;

            yield return StartCoroutine(ActivateForSlotsRoutine(slot));

            if (GameController.Instance != null)
            {
                GameController.Instance.UseBooster(boosterType);
                GameController.Instance.DeselectBooster(boosterType);
            }

            callback?.Invoke();

            CollectLevelLogic.canFlyChip = true;
            HUDController.RefreshBoosterButtons();
            ControlAssistant.UnlockInput();
            SessionAssistant.Instance.RestartHint();
        }

        IEnumerator ActivateForSlotsRoutine(Slot clickSlot)
        {
            Chip clickChip = clickSlot.GetChip();

            if (clickChip == null)
            {
                yield break;
            }

            HUDController.ShowMole();
            HUDController.HideGun();
            yield return new WaitForSeconds(3);

            // matching is raised from after the first wait until the routine ends.
            SessionAssistant.Instance.matching++;
            HUDController.HideMole();
            yield return new WaitForSeconds(1.25f);

            // The colour id comes from the chip tapped at the start, read here after the waits.
            List<Slot> slotList = FieldAssistant.main.GetOneColorChipSlots(clickChip.id, null);
            foreach (var slot in slotList)
            {
                DoActionForSlot(slot, true);
            }

            yield return new WaitForSeconds(1f);
            HUDController.ShowGun();
            yield return new WaitForSeconds(0.5f);

            SessionAssistant.Instance.matching--;
        }

        protected override bool IsCorrectChipType(Slot slot)
        {
            var result = base.IsCorrectChipType(slot);

            Chip chip = slot.GetChip();
            // Only standard tiles qualify; an empty slot is rejected whatever the base check
            // returned.
            if (chip)
            {
                bool chipMatch = Utils.IsStandardTile(chip.id);
                result &= chipMatch;
            }
            else
            {
                return false;
            }

            return result;
        }

        protected override void DoActionForSlot(Slot slot, bool processNear = false)
        {
            // Locked slots get no effect or flying copy, but they are still passed to the base
            // call below.
            if (slot.GetLock() == null)
            {
                var eff = PoolManager.Instance.MoleBoosterEffect_Pool.GetObject().Spawn(null, slot.transform.position);

                var chip = slot.GetChip();
                var data = new CollectItemData
                {
                    id = chip.id,
                    item = chip.transform,
                    bornPos = chip.transform.position,
                    concreteSpriteRenderer = chip.ChipBehaviour.concreteSpriteRenderer
                };

                // The copy is parented to the effect's anchor so it moves with the effect, and it
                // is destroyed after 1 s.
                GameObject obj = CollectLevelLogic.CreateCollectChip(data);
                obj.transform.parent = eff.effectAnchor;
                Destroy(obj, 1f);

                AudioAssistant.Shot("ChipDestroyByMole", 0.5f);
            }

            base.DoActionForSlot(slot, processNear);
        }
    }
}
