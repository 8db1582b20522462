using System.Collections;
using RanchoBlastAnalytics;
using UnityEngine;

namespace Match3Engine
{
    /// <summary>
    /// Runs the level 8 tutorial when its key is scheduled. It shows one NoColiderFUE message with
    /// board and HUD input locked and logs analytics id 14. It then restores input and hints,
    /// clears its key and schedules the level 11 tutorial.
    /// </summary>
    public class Level8FUEController : FUEController
    {
        private bool inTask;

        public override void StartTutor() {
            base.StartTutor();

            if (MonoSingleton<GameController>.Instance.FUE.IsFUEScheduled("match3_fue_level8")) {
                StartCoroutine(TutorRoutine());
            }
        }

        protected override IEnumerator TutorRoutine() {
            MonoSingleton<SessionAssistant>.Instance.showHint = false;
            
            fueInProgress = this;
            SetAllColliders(false);

            HUDController.DisableButtons();
            // The message waits until the field camera shows the board.
            yield return new WaitUntil(() => MonoSingleton<FieldCamera>.Instance.IsFieldShown);
            
            yield return StartCoroutine(NoColiderFUE("FUE_Level8", "Level8_removehaystack", true));
            MonoSingleton<RanchoBlastAnalyticsController>.Instance.TrackTutorialMechanicEvent(14);
            // A half-second pause comes before input is given back.
            yield return new WaitForSeconds(0.5f);
            
            SetAllColliders(true);
            HUDController.EnableButtons();

            MonoSingleton<SessionAssistant>.Instance.showHint = true;
            MonoSingleton<SessionAssistant>.Instance.RestartHint();

            // Clearing this key stops a replay, and scheduling the level 11 key chains the next
            // tutorial.
            MonoSingleton<GameController>.Instance.FUE.ClearScheduledFUE("match3_fue_level8");
            MonoSingleton<GameController>.Instance.FUE.ScheduleFUE("match3_fue_level11");

            EndAndSaveTutor();
        }
    }    
}
