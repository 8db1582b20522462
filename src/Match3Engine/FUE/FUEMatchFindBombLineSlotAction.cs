/*
 * Step that waits until a line bomb exists on the field and the session is idle and playing. It
 * then highlights that bomb's slot with the mask and popup and unlocks only that slot's collider.
 * The step ends after the configured number of moves.
 */
using Assets.Scripts.Cutscene;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine.FUE
{
    [NodeGroup("Action")]
    public class FUEMatchFindBombLineSlotAction : FUEAction
    {
        [SerializeField]
        protected FUESearchByChipStepData data;
        [SerializeField]
        protected FUEWaitUntilMoveCondition condition;

        protected SceneSlot centerSlot;
        protected SceneSlot nearSlot;

        public override IEnumerator PlayAction()
        {
            HUDController.DisableButtons(true, true);

            // The checks repeat until all hold at once: a bomb exists, the session can wait, and
            // it is playing. If play is not active, the loop waits for it and re-checks the bomb,
            // which may have gone.
            while (true)
            {
                if (!GetPumpkinPowerup())
                    yield return new WaitUntil(() => GetPumpkinPowerup());

                yield return new WaitUntil(() => SessionAssistant.main.CanIWait());

                if(SessionAssistant.main.isPlaying)
                    break;

                yield return new WaitUntil(() => SessionAssistant.main.isPlaying);
            }

            // The field is locked only after the loop, so play continues while waiting.
            SetAllColliders(false);

            popup = FUEController.fueInProgress.popup;
            mask = FUEController.fueInProgress.mask;

            BombLine pumpkin = GetPumpkinPowerup();
            yield return new WaitUntil(() => pumpkin);

            centerSlot = new SceneSlot(pumpkin.GetChip().parentSlot.slot);
            Vector3 position = centerSlot.SlotPosition;
            float scale = data.GetScale();

            // The mask fades in from 0 to 1 and shrinks from twice the cell scale to the cell
            // scale over one second.
            ShowMask(data.maskProperties, position, 0, 1, 2 * scale, scale, 1);

            // A slot in the lower half uses the second popup position and any other uses the
            // first, e.g. height 10 and y 3 gives 3 < 5 and index 1. The list needs at least two
            // entries.
            if (centerSlot.Slot && centerSlot.Slot.y < (FieldAssistant.height / 2))
                ShowPopup(data.popupShownPositions[1], data.popupHidePositions, data.popupTextKey, data.popupAdditionalIcons);
            else
                ShowPopup(data.popupShownPositions[0], data.popupHidePositions, data.popupTextKey, data.popupAdditionalIcons);

            // Waits for the one-second mask tween, then lets only the bomb's slot take input.
            yield return new WaitForSeconds(1f);
            centerSlot.Collider.enabled = true;
        }

        public override FUEBaseStepData GetActionData()
        {
            return data;
        }

        public override FUECondition GetActionFinishCondition()
        {
            return condition;
        }

        /// <summary>
        /// Returns the first BombLine in the field's bomb list, or null if there is none or the
        /// list is null.
        /// </summary>
        private BombLine GetPumpkinPowerup()
        {
            List<BombBase> powerups = FieldAssistant.main.allBombs;

            if (powerups == null)
                return null;

            foreach (var p in powerups)
            {
                if (p is BombLine)
                    return p as BombLine;
            }
            return null;
        }
    }
}
