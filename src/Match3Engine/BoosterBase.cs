/*
 * Provides the shared flow for boosters applied to a tapped slot. ApplyBoost validates the slot,
 * counts the booster as used and starts the subclass's ApplyBoosterRoutine. DoActionForSlot
 * applies the booster's type to a single slot. LineExplodeRoutine is a helper that walks one full
 * row or column through DoActionForSlot, with a delay per step.
 */
using System.Collections;
using Match3Engine;
using UnityEngine;

namespace Match3Engine
{
    public class BoosterBase : MonoBehaviour
    {
        public BoosterType boosterType;

        private void Awake()
        {
            Init();
        }

        public virtual void Init() { }

        /// <summary>
        /// Returns as soon as the coroutine starts, not when the effect finishes. A rejected slot
        /// only restarts the hint and does not count as a use.
        /// </summary>
        public virtual bool ApplyBoost(Slot slot, UnityEngine.Events.UnityAction callback = null)
        {
            if (!IsCorrectChipType(slot))
            {
                SessionAssistant.Instance.RestartHint();

                return false;
            }

            SessionAssistant.BoosterUsed();

            StartCoroutine(ApplyBoosterRoutine(slot, callback));

            return true;
        }

        protected virtual bool IsCorrectChipType(Slot slot)
        {
            var block = slot.GetBlock();
            // By default the only rejection is an EggChicken block once task 32 is complete.
            if (block is EggChicken && SessionAssistant.logic.GetTask(32).Complete)
            {
                return false;
            }
            return true;
        }

        protected IEnumerator LineExplodeRoutine(Slot clickSlot, BombLine.Directions direction, bool reverse = false, float startDelay = 0f, float timeWaitNext = 0.1f)
        {
            Field currField = FieldAssistant.main.field;
            // For a vertical sweep nx = sx and ny = j; for a horizontal sweep nx = j and ny = sy.
            int[] offset = direction != BombLine.Directions.Horisontal ? new int[] { 0, 1 } : new int[] { 1, 0 };
            int sx = clickSlot.x;
            int sy = clickSlot.y;

            int maxSize = direction != BombLine.Directions.Horisontal ? currField.height : currField.width;

            yield return new WaitForSeconds(startDelay);
            var waitNext = new WaitForSeconds(timeWaitNext);

            SessionAssistant.Instance.matching++;
            // The inclusive bound gives maxSize + 1 steps, for example j from 0 to 9 for width 9.
            // The base DoActionForSlot ignores a null slot.
            for (int i = 0; i <= maxSize; i++)
            {
                // Reverse walks from maxSize down to 0.
                int j = reverse ? maxSize - i : i;
                int nx = sx * offset[1] + j * offset[0];
                int ny = sy * offset[0] + j * offset[1];

                DoActionForSlot(FieldAssistant.main.GetSlot(nx, ny));

                yield return waitNext;
            }
            SessionAssistant.Instance.matching--;
        }

        protected virtual void DoActionForSlot(Slot slot, bool processNear = false)
        {
            if (slot != null)
            {
                var chip = slot.GetChip();
                if (chip)
                {
                    // Clears powerupCombo before the booster reaches the slot.
                    chip.powerupCombo = false;
                }

                slot.ProcessBooster(boosterType, processNear);
            }
        }

        protected virtual IEnumerator ApplyBoosterRoutine(Slot slot, UnityEngine.Events.UnityAction callback) { yield break; }
    }
}
