/*
 * Mail reward that grants one random shop cloth item the player has not yet bought, for a named
 * character. ReadXml fills CharacterName, ClothPack and Amount from the reward's child elements.
 * ReceiveReward then uses CharacterName to pick an item and buy it through the shop with the
 * mail-reward currency source. GetUIText shows Amount.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Shop;
using UnityEngine;

public class CharacterClothMailReward : MailRewardBase
{
    public string CharacterName { get; private set; }
    public string ClothPack { get; private set; }
    public int Amount { get; private set; }
    
    public override void ReceiveReward()
    {
        var controller = GameController.Instance;
        var friend = controller.GetCharacterByName(CharacterName);
        // If no character matches the name, nothing is granted and no error is raised.
        if (friend != null)
        {
            var all = ShopController.Instance.GetShopItems(CharacterName);
            var nonbought = new List<ShopItem>();

            foreach (ShopItem shopItem in all)
            {
                if (shopItem.status != Status.bought)
                {
                    nonbought.Add(shopItem);
                }
            }

            // When every item is already bought the list is empty and nothing is bought. Unity's
            // integer Random.Range excludes its upper bound, so with 4 candidates the index is 0
            // to 3.
            if (nonbought.Count > 0)
            {
                var cloth = nonbought[UnityEngine.Random.Range(0, nonbought.Count)];
                ShopController.Instance.BuyShopItem(cloth.key, CurrencySource.DefaultMailReward);
            }
        }
    }

    public override string GetUIPrefabName()
    {
        return "Cloth";
    }

    public override string GetUIText()
    {
        return Amount.ToString();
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
                    // Steps from the element start onto its text node so Value holds the content.
                    // For an element with no text, Value holds no digits, so converting "amount"
                    // throws and control goes to the catch.
                    subtree.Read();
                    value = subtree.Value;

                    // Element names other than these three are skipped.
                    switch (field)
                    {
                        case "character":
                            CharacterName = value;
                            break;
                        case "pack":
                            ClothPack = value;
                            break;
                        case "amount":
                            Amount = Convert.ToInt32(value);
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
