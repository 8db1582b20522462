/*
 * Holds a booster mail reward, which is a booster type and a count. It is filled either from a
 * BoosterReward or by parsing an XML subtree, and it is granted through GameController.AddBooster.
 * The UI uses the type's name as the prefab name and the count as the label text.
 */
using System;
using System.Xml;

public class BoosterMailReward : MailRewardBase
{
    public int Amount { get; private set; }
    public BoosterType Type { get; private set; }
    public CurrencySource? Source { get; set; }
    

    public void FromBaseReward(BoosterReward reward)
    {
        Amount = reward.GetAmount();
        Type = reward.BoosterType;
    }

    public override void ReceiveReward()
    {
        // A Source left null falls back to CurrencySource.DefaultMailReward.
        MonoSingleton<GameController>.Instance.AddBooster(Type, Amount, Source == null ? CurrencySource.DefaultMailReward : (CurrencySource)Source);
    }
    
    public override string GetUIPrefabName()
    {
        return Type.ToString();
    }

    public override string GetUIText()
    {
        return Amount.ToString();
    }

    /// <summary>
    /// Returns true when the walk finishes. A bad number or an unknown booster name throws; the
    /// error is logged, along with the last element name and value when DebugMode2 is on, and the
    /// method returns false. Fields parsed before the failure keep their new values.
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
                // Steps from the start tag to its text node, so <amount>3</amount> gives Value "3"
                // and Amount 3. An unknown element name is read and ignored.
                subtree.Read();
                currentXmlValue = subtree.Value;
                

                switch (currentXmlNode)
                {
                    case "amount":
                        Amount = Convert.ToInt32(currentXmlValue);
                        break;
                    case "type":
                        Type = (BoosterType)Enum.Parse(typeof(BoosterType), currentXmlValue);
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
