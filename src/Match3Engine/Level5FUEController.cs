/*
 * Runs the level 5 tutorial when its key is scheduled. It shows one BlastSlotsFUE step with board
 * and HUD input locked and logs analytics id 12. It then restores input and hints, clears its key
 * and schedules the level 6 tutorial.
 */
using System.Collections;
using RanchoBlastAnalytics;
using UnityEngine;

namespace Match3Engine
{
    public class Level5FUEController : FUEController
    {
        private bool inTask;

        public override void StartTutor() {
            base.StartTutor();

            if (MonoSingleton<GameController>.Instance.FUE.IsFUEScheduled("match3_fue_level5")) {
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

            yield return StartCoroutine(BlastSlotsFUE("FUE_Level5", "Level5_blastcombobuster", null, true));
            MonoSingleton<RanchoBlastAnalyticsController>.Instance.TrackTutorialMechanicEvent(12);
            // A half-second pause comes before colliders and buttons come back.
            yield return new WaitForSeconds(0.5f);

            SetAllColliders(true);
            HUDController.EnableButtons();

            MonoSingleton<SessionAssistant>.Instance.showHint = true;
            MonoSingleton<SessionAssistant>.Instance.RestartHint();

            // Clearing this key stops a replay, and scheduling the level 6 key chains the next
            // tutorial.
            MonoSingleton<GameController>.Instance.FUE.ClearScheduledFUE("match3_fue_level5");
            MonoSingleton<GameController>.Instance.FUE.ScheduleFUE("match3_fue_level6");

            EndAndSaveTutor();
        }
    }    
}
