namespace Assets.Scripts.Cutscene
{
    /// <summary>
    /// Unlocks a friend of the journal and finishes at once; a skipped step unlocks it too.
    /// </summary>
    public class ActionUnlockJournalFriend : ActionBase
    {
        public string friendId;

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
            GameController.Instance.Journal.UnlockJournalFriend(friendId);
        }
    }
}
