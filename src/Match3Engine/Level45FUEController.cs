/*
 * Runs the level 45 Mill booster tutorial, but only when its FUE key is scheduled. It first grants
 * one free Mill to a player who has none. Then, with board colliders off and hints hidden, it
 * walks through selecting the booster and then using it. At the end it restores input and hints,
 * clears its key and schedules the level 56 tutorial.
 */
using System.Collections;
using RanchoBlastAnalytics;
using UnityEngine;

namespace Match3Engine
{
    public class Level45FUEController : FUEController
    {
        private const BoosterType FUEBoosterType = BoosterType.Mill;

        public override void StartTutor() {
            base.StartTutor();
            // A player who already owns a Mill gets no extra one.
            if (MonoSingleton<GameController>.Instance.FUE.IsFUEScheduled("match3_fue_level45")) {
                // add free booster to user
                if (MonoSingleton<GameController>.Instance.GetBoosterCount(BoosterType.Mill) == 0) {
                    MonoSingleton<GameController>.Instance.AddBooster(BoosterType.Mill, 1, CurrencySource.FUE);
                }

                StartCoroutine(TutorRoutine());
            }
        }

        protected override IEnumerator TutorRoutine() {
            MonoSingleton<SessionAssistant>.Instance.showHint = false;

            fueInProgress = this;
            SetAllColliders(false);

            HUDController.RefreshBoosterButtons();
            // No overlay appears until the field camera reports that the board is shown.
            yield return new WaitUntil(() => MonoSingleton<FieldCamera>.Instance.IsFieldShown);

            // The first step highlights the Mill in the booster UI. The second, NoColiderFUE,
            // explains how to use it, and only after that are colliders turned back on.
            yield return StartCoroutine(ShopBoosterFUE("FUE_Level45", "LevelX_boostermillselect", FUEBoosterType));
            MonoSingleton<RanchoBlastAnalyticsController>.Instance.TrackTutorialMechanicEvent(1004);
            
            yield return StartCoroutine(NoColiderFUE("FUE_Level45a", "LevelX_boostermill", true));
            SetAllColliders(true);

            MonoSingleton<SessionAssistant>.Instance.showHint = true;
            MonoSingleton<SessionAssistant>.Instance.RestartHint();

            // Clearing this key keeps the tutorial from running again, and scheduling the level 56
            // key chains the next tutorial.
            MonoSingleton<GameController>.Instance.FUE.ClearScheduledFUE("match3_fue_level45");
            MonoSingleton<GameController>.Instance.FUE.ScheduleFUE("match3_fue_level56");

            EndAndSaveTutor();
        }
    }
}
