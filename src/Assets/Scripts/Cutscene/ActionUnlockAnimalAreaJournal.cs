namespace Assets.Scripts.Cutscene
{
    /// <summary>
    /// Unlocks an animal area page of the journal and gives its reward (rewardValue of
    /// currencyType, none when 0), then finishes at once; a skipped step does the same.
    /// </summary>
    public class ActionUnlockAnimalAreaJournal : ActionBase
    {
        public string areaId;
        public int rewardValue;
        public SoftCurrencyType currencyType;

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
            GameController.Instance.Journal.UnlockAnimalArea(areaId);
            if (rewardValue > 0)
                GameController.Instance.AddCurrency(rewardValue, currencyType);
        }
    }
}
