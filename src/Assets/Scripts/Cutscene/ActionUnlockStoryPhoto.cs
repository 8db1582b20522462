namespace Assets.Scripts.Cutscene
{
    /// <summary>
    /// Unlocks a story photo of the journal and finishes at once; a skipped step unlocks it too.
    /// </summary>
    public class ActionUnlockStoryPhoto : ActionBase
    {
        public string photoId;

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
            GameController.Instance.Journal.UnlockStoryPhoto(photoId);
        }
    }
}
