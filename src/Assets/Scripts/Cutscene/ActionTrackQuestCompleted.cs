/*
 * Reports a quest completion to whichever analytics controllers exist, and finishes in the same
 * call.
 */
using Assets.Scripts.Quests;
using DG.Tweening;
using UnityEngine;
using CharacterSystem;
using Assets.Scripts.Cutscene;

namespace Assets.Scripts.Cutscene
{
    class ActionTrackQuestCompleted : ActionBase
    {
        public string questId;

        public ActionTrackQuestCompleted() : base() {}

        public override void Start()
        {
            base.Start();
            TrackQuestCompleted();
            Finish();
        }

        public override void Finish()
        {
            base.Finish();
        }

        private void TrackQuestCompleted()
        {
            // Each controller is used only if its singleton instance exists.
            if (MonoSingleton<AnalyticsController>.HasInstance)
            {
                // The first controller receives the parent quest's id, while the second builds its
                // event from the configured questId field; for example, questId "q1" gives
                // "quest_q1_finish".
                MonoSingleton<AnalyticsController>.Instance.TrackQuestCompleted(this.ParentQuest.Id);
            }
            if (MonoSingleton<RanchoBlastAnalytics.RanchoBlastAnalyticsController>.HasInstance) {
                MonoSingleton<RanchoBlastAnalytics.RanchoBlastAnalyticsController>.Instance.TrackTutorialSequenceEventNEW ("quest_" + questId + "_finish");
            }
        }
    }
}
