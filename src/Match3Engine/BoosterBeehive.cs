/*
 * Clears every chip that shares the tapped chip's colour, spending energy and a move. The routine
 * freezes the matching chips for 1.8 s by forcing lockMatch on. It then restores their previous
 * flags and processes each slot with processNear set. Input stays locked throughout, and the hint
 * restarts afterwards.
 */
using Match3Engine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Match3Engine
{
    public class BoosterBeehive : BoosterBase
    {
        public override void Init()
        {
            boosterType = BoosterType.Beehive;
        }

        protected override IEnumerator ApplyBoosterRoutine(Slot slot, UnityAction callback)
        {
            SessionAssistant.logic.DeselectBooster(boosterType);

            Chip chip = slot.GetChip();

            ControlAssistant.LockInput();

            HUDController.GetEnergyBar().Use();

            // IsCorrectChipType guarantees the slot had a chip, so chip.id is available here.
            yield return ActivateForChipsRoutine(chip.id);

            SessionAssistant.MovesCount--;

            if (SessionAssistant.logic != null)
            {
                SessionAssistant.logic.SpentBeehiveEnergy();
            }

            yield return null;

            HUDController.RefreshBoosterButtons();
            SessionAssistant.Instance.RestartHint();
            ControlAssistant.UnlockInput();
        }

        protected override bool IsCorrectChipType(Slot slot)
        {
            var result = base.IsCorrectChipType(slot);

            // Rejects locked slots and chips that are not standard or timer tiles, or that cannot
            // be destroyed. An empty slot fails outright, whatever the base check returned.
            result &= slot.GetLock() == null;

            Chip chip = slot.GetChip();
            if (chip)
            {
                bool chipMatch = Utils.IsStandardTile(chip.id) || Utils.IsTimerTile(chip.id);
                result &= chipMatch && !chip.lockDestroy;
            }
            else
            {
                return false;
            }

            return result;
        }

        protected override void DoActionForSlot(Slot slot, bool processNear = false)
        {
            // Locked slots are left untouched by the sweep.
            if (slot.GetLock())
            {
                return;
            }

            base.DoActionForSlot(slot, processNear);
        }

        IEnumerator ActivateForChipsRoutine(int _actId)
        {
            Dictionary<Chip, bool> matchChips = new Dictionary<Chip, bool>();
            List<Slot> slotList = FieldAssistant.main.GetOneColorChipSlots(_actId, chip =>
            {
                // The original lockMatch is stored before forcing it on, so the restore loop below
                // can put each chip back as it was.
                matchChips.Add(chip, chip.lockMatch);
                chip.lockMatch = true;
            });

            yield return new WaitForSeconds(1.8f);

            foreach (var matchChip in matchChips)
            {
                // Skips chips destroyed during the wait.
                if (matchChip.Key != null)
                {
                    matchChip.Key.lockMatch = matchChip.Value;
                    matchChip.Key.animController.Stop();
                }
            }

            foreach (var slot in slotList)
            {
                DoActionForSlot(slot, true);
            }
        }
    }
}
