/*
 * Hits a single tapped slot with the Lasso booster, timed to the effect animation. The action
 * fires 1.1 s before the effect ends, and input then stays locked for another 0.85 s. Validation
 * accepts plain chips, or slots carrying blocks, locks and similar covers, and rejects cannon
 * chips.
 */
using Match3Engine;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

namespace Match3Engine
{
    public class BoosterLasso : BoosterBase
    {
        public override void Init()
        {
            boosterType = BoosterType.Lasso;
        }

        protected override IEnumerator ApplyBoosterRoutine(Slot slot, UnityAction callback)
        {
            yield return ApplyOnGeneralSlot(slot, callback);
        }

        IEnumerator ApplyOnGeneralSlot(Slot slot, UnityAction callback)
        {
            AudioAssistant.Shot("BoosterLassoActivate", 0.5f);

            ControlAssistant.LockInput();

            CollectLevelLogic.canFlyChip = false;

            // Rows with y of 3 or more use the first effect pool; lower rows use the second.
            EffectBase eff = PoolManager.Instance.LassoBoosterEffect_Pool[slot.y >= 3 ? 0 : 1].GetObject().Spawn(null, slot.transform.position);

            var timeMove = 1.1f;
            // For example, an effect lasting 2.5 s makes the action happen after 1.4 s.
            yield return new WaitForSeconds(eff.GetDuration() - timeMove);

            SessionAssistant.EventCount++;

            DoActionForSlot(slot);

            if (GameController.Instance != null)
            {
                GameController.Instance.UseBooster(boosterType);
                GameController.Instance.DeselectBooster(boosterType);
            }

            SessionAssistant.logic.DeselectBooster(boosterType);
            callback?.Invoke();

            CollectLevelLogic.canFlyChip = true;
            HUDController.RefreshBoosterButtons();

            yield return new WaitForSeconds(0.85f);

            ControlAssistant.UnlockInput();
            SessionAssistant.Instance.RestartHint();
        }

        protected override bool IsCorrectChipType(Slot slot)
        {
            var result = base.IsCorrectChipType(slot);

            var chip = slot.GetChip();
            if (chip)
            {
                result &= !(chip.ChipBehaviour is CannonBomb);
                // A chip passes if it is a destroyable plain chip, or if the slot also has a block
                // or lock. This lets a powerup under a cover be targeted.
                result &= (chip.powerup == Chip.PowerupType.Empty && !chip.lockDestroy) || slot.GetBlock() != null || slot.GetLock() != null;
            }
            else
            {
                // Empty slots are accepted only when they carry a block, goods kit, lock, honey or
                // blister.
                if (slot.GetBlock() || slot.GetGoodsKit() || slot.GetLock() || slot.GetHoney() || slot.GetBlister())
                {
                    //has block or lock
                }
                else
                {
                    result = false;
                }
            }

            return result;
        }

        protected override void DoActionForSlot(Slot slot, bool processNear = false)
        {
            if (slot != null)
            {
                var chip = slot.GetChip();
                if (chip)
                {
                    chip.powerupCombo = false;
                }

                // Always uses BoosterType.Lasso and ignores processNear.
                slot.ProcessBooster(BoosterType.Lasso);
            }
        }
    }
}
