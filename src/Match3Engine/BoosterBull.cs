/*
 * Sweeps the tapped column from the highest index down to 0 after a 3.8 s delay, one slot every
 * 0.05 s. Input and chip flying are disabled during the sweep. Afterwards the use is reported and
 * that state is restored.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

namespace Match3Engine
{
    public class BoosterBull : BoosterBase
    {
        public override void Init()
        {
            boosterType = BoosterType.Bull;
        }

        protected override IEnumerator ApplyBoosterRoutine(Slot slot, UnityAction callback)
        {
            AudioAssistant.Shot("BoosterBullActivate", 0.5f);

            ControlAssistant.LockInput();

            CollectLevelLogic.canFlyChip = false;

            Field currField = FieldAssistant.main.field;

            Slot firstSlot = null;
            // Scans downward from index width and keeps the first slot found. The effect therefore
            // starts 1.2 units below the highest existing slot in the column.
            for (int i = currField.width; i >= 0; i--)
            {
                if (firstSlot != null)
                {
                    break;
                }

                firstSlot = FieldAssistant.main.GetSlot(slot.x, i);
            }

            Vector3 pos = firstSlot.transform.position + Vector3.down * 1.2f;
            var eff = PoolManager.Instance.BullBoosterEffect_Pool.GetObject().Spawn(null, pos);

            SessionAssistant.EventCount++;
            yield return StartCoroutine(LineExplodeRoutine(slot, BombLine.Directions.Vertical, true, 3.8f, 0.05f));

            if (GameController.Instance != null)
            {
                GameController.Instance.UseBooster(boosterType);
                GameController.Instance.DeselectBooster(boosterType);
            }

            SessionAssistant.logic.DeselectBooster(boosterType);
            // The callback runs only after the whole sweep has finished.
            callback?.Invoke();

            CollectLevelLogic.canFlyChip = true;

            HUDController.RefreshBoosterButtons();
            ControlAssistant.UnlockInput();
            SessionAssistant.Instance.RestartHint();
        }
    }

}
