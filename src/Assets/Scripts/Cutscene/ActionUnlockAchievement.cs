namespace Assets.Scripts.Cutscene
{
    /// <summary>
    /// Completes a one-shot achievement and finishes at once; a skipped step completes it too.
    /// </summary>
    public class ActionUnlockAchievement : ActionBase
    {
        public AchievementId achievementId;

        public override void Start()
        {
            base.Start();
            Unlock();
            Finish();
        }

        public override void ForceFinish()
        {
            base.ForceFinish();
            Unlock();
        }

        private void Unlock()
        {
            MonoSingleton<Achievements>.Instance.TryCompleteOneShotAchievement(achievementId);
        }
    }
}
