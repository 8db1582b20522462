/*
 * Runs a three-step tournament tutorial every time StartTutor is called, with no schedule check.
 * The player taps a cross bomb, is then shown the tournament score panel, and finally sees a
 * closing message, with board and HUD input locked the whole time. TournamentScorePanelFUE masks
 * the score panel and points a hand at it. GetTasksScale sets the mask height from the on-screen
 * spacing of the collect-panel slots.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

namespace Match3Engine {
    public class Level5000TournamentFUEController : FUEController {
        public override void StartTutor() {
            base.StartTutor();
            StartCoroutine(TutorRoutine());
        }

        protected override IEnumerator TutorRoutine() {
            MonoSingleton<SessionAssistant>.Instance.showHint = false;

            FUEController.fueInProgress = this;
            SetAllColliders(false);

            HUDController.DisableButtons();
            yield return new WaitUntil(() => MonoSingleton<FieldCamera>.Instance.IsFieldShown);

            // FirstOrDefault gives null when the board has no BombCross, and that null is passed
            // to TapBomb unchanged.
            var bombCross = FieldAssistant.main.allBombs.FirstOrDefault(bomb => bomb is BombCross);
            
            yield return StartCoroutine(TapBomb("FUE_Level5000", "TournamentFUE_1", bombCross));
            yield return StartCoroutine(TournamentScorePanelFUE("FUE_Level5000a", "TournamentFUE_2"));
            yield return StartCoroutine(NoColiderFUE("FUE_Level5000b", "TournamentFUE_3", true));

            MonoSingleton<SessionAssistant>.Instance.showHint = true;
            MonoSingleton<SessionAssistant>.Instance.RestartHint();

            HUDController.EnableButtons();
            SetAllColliders(true);

            EndAndSaveTutor();
        }

        /// <summary>
        /// Converts the panel centre to screen space and masks it at twice the normal width and at
        /// the task-scaled height. It then shows the popup, places a hand after 0.8 s, and waits
        /// until the player closes the step.
        /// </summary>
        protected virtual IEnumerator TournamentScorePanelFUE(string levelName, string fuePopupTextKey) {
            isFueDisplayed = true;
            SetFUEData(levelName);

            HUDController.DisableButtons();

            SetCenterSlot();
            SetNearSlot();

            float scale = GetTasksScale();
            RectTransform slotRect = MonoSingleton<HUDController>.Instance.ProgressPanel.TournamentScorePanelRect;
            Vector3 pos = FieldCamera.WorldToScreenPoint(slotRect.TransformPoint(slotRect.rect.center));
            
            mask = CreateMask(data.maskPrefab, pos, 0, 1f, wScale: 2f, hScale: scale);

            yield return new WaitForSeconds(0.1f);

            popup = ShowPopup(data.popupPrefab, data.popupShownPos, data.popupHidePos);
            popup.ShowTextBox(fuePopupTextKey);

            yield return new WaitForSeconds(0.8f);

            // The 135-unit offset is multiplied by the canvas scaleFactor. At a scaleFactor of 2,
            // the hand sits 270 pixels to the right of the panel centre. The x scale of -1 mirrors
            // it and the 90-degree turn points it back at the panel.
            Vector3 handPos = pos + new Vector3(135, 0, 0) * slotRect.GetComponentInParent<Canvas>().scaleFactor;

            SetPointBlastImage(handPos, new Vector3(-1, 1, 1), new Vector3(0, 0, 90f));
            yield return StartCoroutine(CheckCloseFUE());

            HUDController.EnableButtons(false);

            yield return new WaitForSeconds(0.7f);
        }

        /// <summary>
        /// Divides the screen distance between collect slots 1 and 5 by 155, so slots 310 pixels
        /// apart give a scale of 2. Both slot lookups are read through .Value, so each must return
        /// a position.
        /// </summary>
        private float GetTasksScale() {
            int taskSlotsHeight = 155;

            Vector3 leftUpperSlot = HUDController.GetCollectPanelSlotPos(1).Value;
            Vector3 leftLowerSlot = HUDController.GetCollectPanelSlotPos(5).Value;

            return Vector3.Distance(FieldCamera.WorldToScreenPoint(leftUpperSlot),
                               FieldCamera.WorldToScreenPoint(leftLowerSlot)) / taskSlotsHeight;
        }
    }
}
