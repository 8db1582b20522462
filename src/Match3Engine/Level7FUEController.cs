/*
 * Runs the level 7 Lasso booster tutorial when its key is scheduled. It first grants one free
 * Lasso to a player who has none. With colliders off and hints hidden, it walks through selecting
 * the booster and then using it, logging analytics id 1000. It then restores input and hints,
 * clears its key and schedules the level 8 tutorial.
 */
using System.Collections;
using RanchoBlastAnalytics;
using UnityEngine;

namespace Match3Engine
{
    public class Level7FUEController : FUEController
    {
        private const BoosterType FUEBoosterType = BoosterType.Lasso;

        public override void StartTutor() {
            base.StartTutor();
            // Only a player holding zero Lassos receives the free one.
            if (MonoSingleton<GameController>.Instance.FUE.IsFUEScheduled("match3_fue_level7")) {
                // add free booster to user
                if (MonoSingleton<GameController>.Instance.GetBoosterCount(BoosterType.Lasso) == 0) {
                    MonoSingleton<GameController>.Instance.AddBooster(BoosterType.Lasso, 1, CurrencySource.FUE);
                }

                StartCoroutine(TutorRoutine());
            }
        }

        protected override IEnumerator TutorRoutine() {
            MonoSingleton<SessionAssistant>.Instance.showHint = false;

            fueInProgress = this;
            SetAllColliders(false);

            HUDController.RefreshBoosterButtons();
            // Booster buttons are refreshed first, so the granted Lasso is counted before the
            // select step. The steps then wait until the board is shown.
            yield return new WaitUntil(() => MonoSingleton<FieldCamera>.Instance.IsFieldShown);

            // The select step uses FUEBoosterType, which is also Lasso. Colliders come back only
            // after the usage step that follows.
            yield return StartCoroutine(ShopBoosterFUE("FUE_Level7", "LevelX_boosterlassoselect", FUEBoosterType));
            MonoSingleton<RanchoBlastAnalyticsController>.Instance.TrackTutorialMechanicEvent(1000);
            
            yield return StartCoroutine(NoColiderFUE("FUE_Level7a", "LevelX_boosterlasso", true));
            SetAllColliders(true);

            MonoSingleton<SessionAssistant>.Instance.showHint = true;
            MonoSingleton<SessionAssistant>.Instance.RestartHint();

            // Clearing this key stops a replay, and scheduling the level 8 key chains the next
            // tutorial.
            MonoSingleton<GameController>.Instance.FUE.ClearScheduledFUE("match3_fue_level7");
            MonoSingleton<GameController>.Instance.FUE.ScheduleFUE("match3_fue_level8");

            EndAndSaveTutor();
        }
    }
}
