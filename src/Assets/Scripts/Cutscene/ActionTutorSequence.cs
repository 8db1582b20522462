using RanchoBlastAnalytics;

namespace Assets.Scripts.Cutscene
{
    /// <summary>
    /// Reports a tutorial step to analytics (when the controller exists) and finishes at once.
    /// </summary>
    public class ActionTutorSequence : ActionBase
    {
        public string TutorialStepID = string.Empty;

        public override void Start()
        {
            base.Start();
            if (MonoSingleton<RanchoBlastAnalyticsController>.HasInstance)
                MonoSingleton<RanchoBlastAnalyticsController>.Instance.TrackTutorialSequenceEventNEW(TutorialStepID);
            Finish();
        }
    }
}
