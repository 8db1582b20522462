/*
 * Mail reward that adds a number of reward hearts. ReadXml takes the count from the "amount"
 * element, ReceiveReward passes it to the game controller, and GetUIText shows it.
 */
using System;
using System.Xml;
using UnityEngine;

public class LivesMailReward : MailRewardBase
{
    public int Lives { get;private set; }
    
    public override void ReceiveReward()
    {
        GameController.Instance.AddRewardHearts(Lives);
    }
    
    public override string GetUIPrefabName()
    {
        return "Life";
    }

    public override string GetUIText()
    {
        return Lives.ToString();
    }


    public override bool ReadXml(XmlReader subtree)
    {

        string field = string.Empty;
        string value = string.Empty;
            
        try
        {
            subtree.MoveToContent();
            while (subtree.Read())
            {
                if (subtree.NodeType == XmlNodeType.Element)
                {
                    field = subtree.Name;
                    // Moves onto the element's text node. Other element names are ignored.
                    // Non-numeric or missing text for amount throws, so the method logs it and
                    // returns false with Lives unchanged.
                    subtree.Read();
                    value = subtree.Value;
                        
                    switch (field)
                    {
                        case "amount":
                            Lives = Convert.ToInt32(value);
                            break;
                    }
                }
            } 
            return true;
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
            if (ResourceManager.GetGeneralSettings().DebugMode2) Debug.LogErrorFormat("{0} {1}", field, value);
            return false;
        }
    }
} 
