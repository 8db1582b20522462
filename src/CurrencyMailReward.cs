/*
 * Holds a soft-currency mail reward parsed from an XML subtree and granted through
 * GameController.AddRewardCurrency, with Source falling back to DefaultMailReward when unset. The
 * element name picks the currency, so the UI prefab name is the lowercased type name.
 */
using System;
using System.Xml;

public class CurrencyMailReward : MailRewardBase
{
    public SoftCurrencyType Type { get; private set; }
    public int Amount { get; private set; }
    public CurrencySource? Source { get; set; }

    public override void ReceiveReward()
    {
        MonoSingleton<GameController>.Instance.AddRewardCurrency(Amount, Type, Source == null ? CurrencySource.DefaultMailReward : (CurrencySource)Source);
    }

    public override string GetUIPrefabName()
    {
        return Type.ToString().ToLower();
    }

    public override string GetUIText()
    {
        return Amount.ToString();
    }

    /// <summary>
    /// Works like the booster parser: it skips nodes that are not elements and reads the next
    /// node's value as the element's text. On any exception it logs the error and returns false.
    /// </summary>
    public override bool ReadXml(XmlReader subtree)
    {
        var currentXmlNode = string.Empty;
        var currentXmlValue = string.Empty;

        try
        {
            subtree.MoveToContent();
            while (subtree.Read())
            {
                if (subtree.NodeType != XmlNodeType.Element)
                {
                    continue;
                }

                currentXmlNode = subtree.Name;
                subtree.Read();
                currentXmlValue = subtree.Value;


                // Each coins or stars element overwrites both Type and Amount, so
                // <coins>5</coins><stars>2</stars> ends as 2 Stars.
                switch (currentXmlNode)
                {
                    case "coins":
                        Type = SoftCurrencyType.Coins;
                        Amount = Convert.ToInt32(currentXmlValue);
                        break;
                    case "stars":
                        Type = SoftCurrencyType.Stars;
                        Amount = Convert.ToInt32(currentXmlValue);
                        break;
                }
            }
            return true;
        }
        catch (Exception e)
        {
            UnityEngine.Debug.LogError(e.Message);

            if (ResourceManager.GetGeneralSettings().DebugMode2)
                UnityEngine.Debug.LogErrorFormat("{0} {1}", currentXmlNode, currentXmlValue);
        }

        return false;
    }
}
