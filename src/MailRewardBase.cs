/*
 * Contract each mail reward follows: payout, UI prefab name and text, and XML parsing.
 */
using System.Xml;

public abstract class MailRewardBase
{
    public abstract void ReceiveReward();
    public abstract string GetUIPrefabName();
    public abstract string GetUIText();
    public abstract bool ReadXml(XmlReader subtree);
}
