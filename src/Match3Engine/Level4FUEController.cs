/*
 * Runs the level 4 tutorial when its key is scheduled. With board colliders and HUD buttons
 * locked, it shows a slot-blast step and then a bomb-tap step, logging tutorial analytics ids 10
 * and 11. It then restores input and hints, clears its key and schedules the level 5 tutorial.
 */
using System.Collections;
using RanchoBlastAnalytics;
using UnityEngine;

namespace Match3Engine
{
    public class Level4FUEController : FUEController
    {
        private bool inTask;

        public override void StartTutor() {
            base.StartTutor();

            if (MonoSingleton<GameController>.Instance.FUE.IsFUEScheduled("match3_fue_level4")) {
                StartCoroutine(TutorRoutine());
            }
        }

        protected override IEnumerator TutorRoutine() {
            MonoSingleton<SessionAssistant>.Instance.showHint = false;
            
            fueInProgress = this;
            SetAllColliders(false);

            HUDController.DisableButtons();
            // Neither step starts until the field camera reports that the board is visible.
            yield return new WaitUntil(() => MonoSingleton<FieldCamera>.Instance.IsFieldShown);

            yield return StartCoroutine(BlastSlotsFUE("FUE_Level4", "Level4_blasttotornado", null, true));
            MonoSingleton<RanchoBlastAnalyticsController>.Instance.TrackTutorialMechanicEvent(10);
            // A half-second pause separates the overlays of the two steps.
            yield return new WaitForSeconds(0.5f);
            
            yield return StartCoroutine(TapBomb("FUE_Level4a", "Level4_tornado", null, true));
            MonoSingleton<RanchoBlastAnalyticsController>.Instance.TrackTutorialMechanicEvent(11);
            
            SetAllColliders(true);
            HUDController.EnableButtons();

            MonoSingleton<SessionAssistant>.Instance.showHint = true;

            // Clearing the level 4 key stops a replay, and scheduling level 5 chains the next
            // tutorial.
            MonoSingleton<GameController>.Instance.FUE.ClearScheduledFUE("match3_fue_level4");
            MonoSingleton<GameController>.Instance.FUE.ScheduleFUE("match3_fue_level5");

            EndAndSaveTutor();
        }
    }    
}
