/*
 * Sweeps the tapped row from x = 0 upward after a 1.955 s delay, one slot every 0.125 s. The
 * effect starts at the leftmost existing slot of that row. Afterwards the use is reported, and
 * input and chip flying are restored.
 */
using Match3Engine;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

namespace Match3Engine
{
    public class BoosterMowingMachine : BoosterBase
    {
        public override void Init()
        {
            boosterType = BoosterType.MowingMachine;
        }

        protected override IEnumerator ApplyBoosterRoutine(Slot slot, UnityAction callback)
        {
            AudioAssistant.Shot("BoosterLawnmoverActivate", 0.5f);

            ControlAssistant.LockInput();

            CollectLevelLogic.canFlyChip = false;

            Field currField = FieldAssistant.main.field;
            Slot firstSlot = null;
            // Keeps the first non-null slot found, which is the lowest x that has a slot in this
            // row.
            for (int i = 0; i <= currField.width; i++)
            {
                if (firstSlot != null)
                {
                    break;
                }

                firstSlot = FieldAssistant.main.GetSlot(i, slot.y);
            }


            EffectBase eff = PoolManager.Instance.MowingMachineBoosterEffect_Pool.GetObject().Spawn(null, firstSlot.transform.position);

            SessionAssistant.EventCount++;

            // For example, width 8 gives 9 steps, about 1.1 s after the start delay.
            yield return StartCoroutine(LineExplodeRoutine(slot, BombLine.Directions.Horisontal, false, 1.955f, 0.125f));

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
