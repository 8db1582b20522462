/*
 * Runs the level 6 tutorial when its key is scheduled. With input locked, it shows ToysFUE, logs
 * analytics id 13, restores input and hints, and schedules the level 7 tutorial. ToysFUE masks the
 * centre slot, shows a popup, and draws two downward arrows under every available slot. It then
 * waits for the player to close the step.
 */
using System.Collections;
using RanchoBlastAnalytics;
using UnityEngine;

namespace Match3Engine
{
    public class Level6FUEController : FUEController
    {
        private bool inTask;

        public override void StartTutor() {
            base.StartTutor();

            if (MonoSingleton<GameController>.Instance.FUE.IsFUEScheduled("match3_fue_level6")) {
                StartCoroutine(TutorRoutine());
            }
        }

        protected override IEnumerator TutorRoutine() {
            MonoSingleton<SessionAssistant>.Instance.showHint = false;
            
            fueInProgress = this;
            SetAllColliders(false);

            HUDController.DisableButtons();
            // The step waits until the field camera shows the board.
            yield return new WaitUntil(() => MonoSingleton<FieldCamera>.Instance.IsFieldShown);

            yield return StartCoroutine(ToysFUE("FUE_Level6", "Level6_movedowntoys"));
            MonoSingleton<RanchoBlastAnalyticsController>.Instance.TrackTutorialMechanicEvent(13);
            yield return new WaitForSeconds(0.5f);
            
            SetAllColliders(true);
            HUDController.EnableButtons();

            MonoSingleton<SessionAssistant>.Instance.showHint = true;
            MonoSingleton<SessionAssistant>.Instance.RestartHint();

            // Clearing this key stops a replay, and scheduling the level 7 key chains the next
            // tutorial.
            MonoSingleton<GameController>.Instance.FUE.ClearScheduledFUE("match3_fue_level6");
            MonoSingleton<GameController>.Instance.FUE.ScheduleFUE("match3_fue_level7");

            EndAndSaveTutor();
        }

        /// <summary>
        /// Sets isFueDisplayed and loads the FUE data for levelName before anything is drawn.
        /// SetCenterSlot and SetNearSlot run before the mask, which reads centerSlot, and before
        /// the loop, which reads availSlots.
        /// </summary>
        private IEnumerator ToysFUE(string levelName, string fuePopupTextKey) {
            isFueDisplayed = true;
            SetFUEData(levelName);
            HUDController.DisableButtons();

            SetCenterSlot();
            SetNearSlot();

            float scale = GetScale();
            // The mask is centred on the world position of centerSlot and scaled by GetScale on
            // both axes.
            mask = CreateMask(data.maskPrefab, centerSlot.SlotWorldPosition, 0, 1f, scale, scale);

            yield return new WaitForSeconds(0.1f);

            popup = ShowPopup(data.popupPrefab, data.popupShownPos, data.popupHidePos);
            popup.ShowTextBox(fuePopupTextKey);

            yield return new WaitForSeconds(0.8f);

            // Each available slot gets two arrows turned 180 degrees, placed 170 and 790 scaled
            // units below the slot. At a scale of 0.5, those offsets become 85 and 395 units.
            foreach (var slot in availSlots) {
                SetArrowBlastImage(slot.SlotWorldPosition + new Vector3(3, -170) * scale, new Vector3(1, 1,1), new Vector3(0, 0, 180));
                SetArrowBlastImage(slot.SlotWorldPosition + new Vector3(3, -790) * scale, new Vector3(1, 1,1), new Vector3(0, 0, 180));
            }

            // The routine waits here until the player closes the step, then re-enables HUD buttons
            // and pauses for 0.7 s.
            yield return StartCoroutine(CheckCloseFUE());

            HUDController.EnableButtons(false);
            yield return new WaitForSeconds(0.7f);
        }
    }
}
