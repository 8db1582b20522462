/*
 * Clears the whole field in eight timed sectors. After a 4.7 s effect lead-in, each pass processes
 * every slot whose mask value equals the pass number, with 0.2 s between passes. Input and chip
 * flying stay disabled until all eight passes finish. The use is then reported and that state
 * restored.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

namespace Match3Engine
{
    public class BoosterMill : BoosterBase
    {
        public override void Init()
        {
            boosterType = BoosterType.Mill;
        }

        protected override IEnumerator ApplyBoosterRoutine(Slot slot, UnityAction callback)
        {
            AudioAssistant.Shot("BoosterWindmillActivate", 0.5f);

            ControlAssistant.LockInput();

            CollectLevelLogic.canFlyChip = false;

            // Maps an 11 by 11 area to sector numbers 0 to 7, indexed as [x, y]. Fields smaller
            // than 11 use the high-index corner.
            var mask = new int[,]
            {
                    { 0,  0,  0,  0,  0,  0,  7,  7,  7,  7,  6},
                    { 1,  0,  0,  0,  0,  0,  7,  7,  7,  6,  6},
                    { 1,  1,  0,  0,  0,  0,  7,  7,  6,  6,  6},
                    { 1,  1,  1,  0,  0,  0,  7,  6,  6,  6,  6},
                    { 1,  1,  1,  1,  0,  0,  6,  6,  6,  6,  6},
                    { 1,  1,  1,  1,  1,  0,  5,  5,  5,  5,  5},
                    { 2,  2,  2,  2,  2,  3,  4,  5,  5,  5,  5},
                    { 2,  2,  2,  2,  3,  3,  4,  4,  5,  5,  5},
                    { 2,  2,  2,  3,  3,  3,  4,  4,  4,  5,  5},
                    { 2,  2,  3,  3,  3,  3,  4,  4,  4,  4,  5},
                    { 2,  3,  3,  3,  3,  3,  4,  4,  4,  4,  4},
            };

            // Spawned at the world origin, not at the tapped slot, which this routine never reads.
            EffectBase eff = PoolManager.Instance.MillBoosterEffect_Pool.GetObject().Spawn(null, new Vector3());

            SessionAssistant.EventCount++;

            yield return new WaitForSeconds(4.7f);

            SessionAssistant.Instance.matching++;

            Field currField = FieldAssistant.main.field;
            int sectorCount = 8;

            // For example, a 9 by 9 field gives offsets of 2, so slot (0, 0) reads mask[2, 2].
            // That value is 0, so the slot is cleared in the first pass.
            int offsetX = mask.GetLength(0) - currField.width;
            int offsetY = mask.GetLength(1) - currField.height;

            // Eight passes with 0.2 s waits add 1.6 s, and matching stays raised for the whole
            // sweep.
            for (int counter = 0; counter < sectorCount; counter++)
            {
                for (int i = 0; i < currField.width; i++)
                {
                    for (int j = 0; j < currField.height; j++)
                    {
                        if (mask[i + offsetX, j + offsetY] == counter)
                        {
                            DoActionForSlot(FieldAssistant.main.GetSlot(i, j));
                        }
                    }
                }

                yield return new WaitForSeconds(0.2f);
            }

            SessionAssistant.Instance.matching--;

            if (GameController.Instance != null)
            {
                GameController.Instance.UseBooster(boosterType);
                GameController.Instance.DeselectBooster(boosterType);
            }

            SessionAssistant.logic.DeselectBooster(boosterType);
            callback?.Invoke();

            CollectLevelLogic.canFlyChip = true;

            HUDController.RefreshBoosterButtons();
            ControlAssistant.UnlockInput();
            SessionAssistant.Instance.RestartHint();
        }
    }
}
