/*
 * Mail reward that grants a number of coins, either read from XML or copied from a CoinsReward,
 * and pays them out with an optional currency source.
 */
using System;
using System.Xml;

public class CoinsMailReward : MailRewardBase
{
    public int Coins { get; private set; }
    /// <summary>
    /// When this is null, the payout falls back to DefaultMailReward when the reward is received.
    /// </summary>
    public CurrencySource? Source { get; set; }

    public void FromBaseReward(CoinsReward reward)
    {
        Coins = reward.GetCoinsValue();
        Source = reward.Source;
    }

    public override void ReceiveReward()
    {
        GameController.Instance.AddRewardCoins(Coins, Source ?? CurrencySource.DefaultMailReward);
    }

    public override string GetUIPrefabName()
    {
        return "coins";
    }
    public override string GetUIText()
    {
        return Coins.ToString();
    }

    public override bool ReadXml(XmlReader subtree)
    {
        var name = string.Empty;
        var value = string.Empty;
        try
        {
            subtree.MoveToContent();
            while (subtree.Read())
            {
                if (subtree.NodeType != XmlNodeType.Element) 
                    continue;
                name = subtree.Name;
                subtree.Read();
                value = subtree.Value;
                switch (name)
                {
                    // Parsed with the current culture's integer rules; non-numeric text throws,
                    // and ReadXml returns false.
                    case "coins": Coins = Convert.ToInt32(value);
                        break;
                }
            }
            return true;
        }
        catch (Exception e)
        {
            UnityEngine.Debug.LogError(e.Message);
            // The exception message is always logged, but the element name and value are logged
            // only when the DebugMode2 setting is on.
            if (ResourceManager.GetGeneralSettings().DebugMode2)
            {
                UnityEngine.Debug.LogErrorFormat("{0} {1}", name, value);
            }
        }
        return false;
    }
}
