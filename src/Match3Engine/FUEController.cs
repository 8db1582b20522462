/*
 * Runs a tutorial on the match-3 field. StartTutor fetches the two tutorial windows, puts them
 * under the windows root and caches their masks. It starts TutorRoutine unless the key is already
 * saved as completed and repeating is off. The routine locks the HUD and input until the field is
 * shown, then plays each action in turn, saves completion, and restores the HUD and hint. The
 * static fueInProgress points at the running controller until SaveTutor clears it.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Core;
using DG.Tweening;
using Match3Engine.FUE;
using RanchoBlastAnalytics;
using UnityEngine;
using UnityEngine.UI;

namespace Match3Engine
{
    public class FUEController : MonoBehaviour
    {
        public static FUEController fueInProgress;
        
        public bool IsEnded = false;

        private string currentFUE;

        public UIMatch3FUEWindow popup;
        public FUE.UIFUEMaskController mask;
        
        public UIMatch3FUEWindow popupButton;
        public FUE.UIFUEMaskController maskButton;

        public virtual void StartTutor(string currFUE, FUEMechanic fueMechanic, bool shouldRepeatFUE)
        {
            // IsEnded stays true from here until TutorRoutine completes. If the routine is never
            // started, it stays true.
            IsEnded = true;
            popup = UIMainController.Instance.GetWindow<UIMatch3FUEWindow>("Match3FUE");
            popupButton = UIMainController.Instance.GetWindow<UIMatch3FUEWindow>("Match3FUEWindowContinue");
            popup.transform.SetParent(UIMainController.Instance.windowsRoot.transform, false);
            popupButton.transform.SetParent(UIMainController.Instance.windowsRoot.transform, false);
            
            if (popup)
            {
                mask = popup.mask;
            }
            if(popupButton)
            {
                maskButton = popupButton.mask;
            }

            fueInProgress = null;
            
            currentFUE = currFUE;
            
            // Example: with the key already completed and shouldRepeatFUE false, no routine starts
            // and fueInProgress stays null.
            if (!StorageController.Instance.SavesData.fueData.IsFueCompleted(currFUE) || shouldRepeatFUE)
            {
                fueInProgress = this;
                StartCoroutine(TutorRoutine(fueMechanic));
            }
        }

        private IEnumerator TutorRoutine(FUEMechanic fueMechanic)
        {
            HUDController.DisableButtons();

            ControlAssistant.LockInput();

            yield return new WaitUntil(() => FieldCamera.Instance.IsFieldShown);
            
            ControlAssistant.UnlockInput(false);

            // Each action runs in four steps: scene setup, its play coroutine, a wait for its
            // finish condition, then the scene reset. The next action begins only after all four
            // have finished.
            for (int i = 0; i < fueMechanic.actions.Count; i++)
            {
                var action = fueMechanic.actions[i];
                action.SetSceneBeforAction();
                yield return StartCoroutine(action.PlayAction());
                yield return StartCoroutine(action.GetActionFinishCondition().Wait());
                yield return StartCoroutine(action.SetSceneDefault());
            }           
            
            HUDController.EnableButtons(true, false);

            SaveTutor();
            IsEnded = false;
            SessionAssistant.Instance.RestartHint();
            
            if (LevelLoadController.Match2Type == Match2Type.Event)
            {
                LevelLoadController.IsFUEEvent = true;
            }

            // The finish event is sent only for General levels below 14: level 13 reports it,
            // level 14 does not.
            if (RanchoBlastAnalyticsController.HasInstance && LevelLoadController.HasInstance && LevelLoadController.Match2Type == Match2Type.General && LevelLoadController.LoadedLevelNum < 14)
            {
                RanchoBlastAnalyticsController.Instance.TrackTutorialSequenceEventNEW($"FUE_{currentFUE}_finish");
            }
        }

        protected virtual void SaveTutor()
        {
            StorageController.Instance.SavesData.fueData.SaveFue(currentFUE);
            fueInProgress = null;
        }
    }
}
