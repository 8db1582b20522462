public class InfinityLivesMailReward : MailRewardBase
{
    /// <summary>
    /// Infinity hearts in minutes! 
    /// </summary>
    public int Perion { get; private set; }


    public void FromBaseReward(UnlimitedLivesReward reward)
    {
        Perion = reward.GetAmount();
    }

    public override void ReceiveReward()
    {
        // Perion is in minutes and is converted to seconds here, so 5 becomes 300.
        GameController.Instance.AddUnlimitedLives(Perion*60, CurrencySource.None);
    }

    public override string GetUIText()
    {
        return $"{Perion}{Language.Get("min_key","DailyRewards")}";
    }
}
