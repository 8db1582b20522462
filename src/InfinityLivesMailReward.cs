/// <summary>
/// Mail reward granting unlimited lives for a span kept in minutes in Perion, set either from an
/// UnlimitedLivesReward through FromBaseReward or from XML. ReceiveReward multiplies the minutes by
/// 60 before handing them to the game controller, so 30 becomes 1800. The UI text appends the
/// localized min_key string from the DailyRewards table to the number.
/// </summary>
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
        GameController.Instance.AddUnlimitedLives(Perion*60, CurrencySource.None);
    }

    public override string GetUIText()
    {
        return $"{Perion}{Language.Get("min_key","DailyRewards")}";
    }

    public override string GetUIPrefabName()
    {
        return "unlimited_lives";
    }

    /// <summary>
    /// Reads the "amount" element (minutes) as LivesMailReward does.
    /// </summary>
    public override bool ReadXml(System.Xml.XmlReader subtree)
    {
        try
        {
            subtree.MoveToContent();
            while (subtree.Read())
            {
                if (subtree.NodeType != System.Xml.XmlNodeType.Element)
                    continue;
                string field = subtree.Name;
                subtree.Read();
                if (field == "amount")
                    Perion = System.Convert.ToInt32(subtree.Value);
            }
            return true;
        }
        catch (System.Exception e)
        {
            UnityEngine.Debug.LogError(e.Message);
            return false;
        }
    }
}
