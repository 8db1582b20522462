/*
 * Action that waits for a Tornado bomb on the field and a playing session, then spotlights it: it
 * disables colliders, takes the popup and mask of the FUE in progress, draws the mask over the
 * Tornado's slot, places the popup and additional items around it, and turns back on only that
 * slot's collider. GetActionData and GetActionFinishCondition hand the serialized step data and
 * move condition to the caller.
 */
using System.Collections;
using Assets.Scripts.Cutscene;
using UnityEngine;

namespace Match3Engine.FUE
{
    [NodeGroup("Action")]
    public class FUEUseTornadoAction : FUEAction
    {
        [SerializeField]
        protected FUESearchByChipStepData data;
        
        [SerializeField]
        protected FUEWaitUntilMoveCondition condition;
        
        protected SceneSlot centerSlot;
        protected SceneSlot nearSlot;

        public override IEnumerator PlayAction()
        {
            HUDController.DisableButtons(true);

            // The loop repeats the Tornado check after any wait for isPlaying, since the Tornado
            // may be gone by then; it exits only once a Tornado exists, CanIWait is true and the
            // session is playing.
            while (true)
            {
                if (!GetPumpkinPowerup())
                    yield return new WaitUntil(() => GetPumpkinPowerup());

                yield return new WaitUntil(() => SessionAssistant.main.CanIWait());

                if (SessionAssistant.main.isPlaying)
                    break;
                
                yield return new WaitUntil(() => SessionAssistant.main.isPlaying);
            }

            SetAllColliders(false);
            popup = FUEController.fueInProgress.popup;
            mask = FUEController.fueInProgress.mask;

            var pumpkin = GetPumpkinPowerup();
            yield return new WaitUntil(() => pumpkin);
            
            centerSlot = new SceneSlot(pumpkin.GetChip().parentSlot.slot);
            var position = centerSlot.SlotPosition;
            
            var scale = data.GetScale();
            ShowMask(data.maskProperties, position, 0f, 1f, 2f * scale, scale);

            // Slots in the lower half of the field take the second shown position, others the
            // first; with height 8, a slot at y 3 uses index 1.
            if (centerSlot.Slot && centerSlot.Slot.y < FieldAssistant.height / 2)
                ShowPopup(data.popupShownPositions[1], data.popupHidePositions, data.popupTextKey, data.popupAdditionalIcons);
            else
                ShowPopup(data.popupShownPositions[0], data.popupHidePositions, data.popupTextKey, data.popupAdditionalIcons);
            
            ShowAdditionalItems(popup.root);
            // After SetAllColliders(false), this is the one collider turned back on.
            centerSlot.Collider.enabled = true;
        }
        
        protected override void ShowAdditionalItems(RectTransform root)
        {
            base.ShowAdditionalItems(root);
            for (var i = 0; i < additionalItems.Count; i++)
            {
                var item = additionalItems[i];
                Vector2 offset = Vector2.zero;
                // Items beyond the offset list keep a zero offset and sit exactly on the slot.
                if (i < data.additionalItemsOffset.Count)
                    offset = data.additionalItemsOffset[i];

                item.transform.position = centerSlot.SlotPosition;
                item.RectTransform.anchoredPosition += offset;
            }
        }

        public override FUEBaseStepData GetActionData()
        {
            return data;
        }

        public override FUECondition GetActionFinishCondition()
        {
            return condition;
        }

        private Tornado GetPumpkinPowerup()
        {
            var allBombs = FieldAssistant.main.allBombs;
            if (allBombs == null)
                return null;

            foreach (var bomb in allBombs)
            {
                if (bomb is Tornado)
                    return bomb as Tornado;
            }

            return null;
        }
    }
}
