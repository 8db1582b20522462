/*
 * Step that points at a swap between board cells. It waits for the field to show, resolves the
 * slots and disables HUD buttons. It then shows the popup at its first position, the mask on the
 * centre slot and extra items around it. After one second it unlocks only the allowed slots, and
 * ends after the configured moves.
 */
using Assets.Scripts.Cutscene;
using System.Collections;
using UnityEngine;
using UnityEngine.Rendering;

namespace Match3Engine.FUE
{
    [NodeGroup("Action")]
    public class FUEMatchSlotsAction : FUEBaseSlotAction
    {
        [SerializeField]
        protected FUEWaitUntilMoveCondition condition;

        public override IEnumerator PlayAction()
        {
            yield return new WaitUntil(() => FieldCamera.Instance.IsFieldShown);

            InitSlots();
            HUDController.DisableButtons(true, true);

            popup = FUEController.fueInProgress.popup;
            mask = FUEController.fueInProgress.mask;

            float scale = data.GetScale();

            ShowPopup(data.popupShownPositions[0], data.popupHidePositions, data.popupTextKey,
                data.popupAdditionalIcons);
            // The mask fades from 0 to 1 while shrinking from twice the cell scale to the cell
            // scale over one second.
            ShowMask(data.maskProperties, centerSlot.SlotPosition, 0, 1, 2 * scale, scale, 1);


            ShowAdditionalItems(popup.root);

            yield return new WaitForSeconds(1f);

            // Runs after the mask tween, so input opens only on the allowed slots.
            SetAvailColliders(true);
        }

        public override IEnumerator SetSceneDefault(float delay)
        {
            // Field input is cut before the base teardown, which turns every slot collider back on
            // after the delay.
            SetAllColliders(false);
            
            yield return base.SetSceneDefault(delay);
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
        /// Each clone is placed on the centre slot, then shifted by the offset at its index, and
        /// items without an offset stay centred. For example, offset (0, 120) lifts the second item
        /// 120 units above the slot.
        /// </summary>
        protected override void ShowAdditionalItems(RectTransform root)
        {
            base.ShowAdditionalItems(root);

            for(int i = 0; i < additionalItems.Count; i++)
            {
                var item = additionalItems[i];
                Vector2 offset = Vector2.zero;

                if (i < data.additionalItemsOffset.Count)
                    offset = data.additionalItemsOffset[i];

                item.transform.position = centerSlot.SlotPosition;
                item.RectTransform.anchoredPosition += offset;
            }
        }
    }
}
