/*
 * Holds one mail's display keys and reward list, which ReadXml fills from an XML element and
 * ReceiveAllRewards then pays out. Rewards stays null until ReadXml has run, so ReadXml must come
 * first. ReceiveAllRewards first queues every reward in the RewardDisplayer window. It then tags
 * coin, currency and booster rewards with a CurrencySource picked from the id prefix, and only
 * after that calls ReceiveReward on each reward, so the tag is already set when a reward is
 * received.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using UnityEngine;

public class Mail
{
    public Mail(string id)
    {
        Id = id;
    }

    public string Id { get; private set; }
    public string PrefabName { get; private set; }
    public string IconName { get; private set; }
    public string UISpriteName { get; private set; }
    public string TitleTextKey { get; private set; }
    public string MailTextKey { get; private set; }
    public string ButtonTextKey { get; private set; }
    public string ButtonIconName { get; private set; }
    public List<MailRewardBase> Rewards { get; private set; }
    public string QuestId { get; private set; }

    public void ReceiveAllRewards()
    {
        RewardDisplayer display = UIMainController.Instance.GetWindow<RewardDisplayer>("RewardDisplayer");
        display.QueueRewardsList(Rewards);
        
        // The four prefixes begin with different characters, so at most one check matches: an id
        // such as "achv_10" gets Achievement. An id with none of these prefixes leaves Source as
        // it was. StartsWith is case-sensitive here, so "feed1" matches nothing.
        var coins = Rewards.Where(r => r is CoinsMailReward).Cast<CoinsMailReward>();
        foreach (var coin in coins)
        {
            if (Id.StartsWith("achv"))
                coin.Source = CurrencySource.Achievement;
            if (Id.StartsWith("Feed"))
                coin.Source = CurrencySource.PetFeed;
            if (Id.StartsWith("MissingFor"))
                coin.Source = CurrencySource.MissingForNDays;
            if (Id.StartsWith("sfp"))
                coin.Source = CurrencySource.Safe;
		}

        var currency = Rewards.Where(r => r is CurrencyMailReward).Cast<CurrencyMailReward>();
        foreach (var curr in currency)
        {
            if (Id.StartsWith("achv"))
                curr.Source = CurrencySource.Achievement;
            if (Id.StartsWith("Feed"))
                curr.Source = CurrencySource.PetFeed;
            if (Id.StartsWith("MissingFor"))
                curr.Source = CurrencySource.MissingForNDays;
            if (Id.StartsWith("sfp"))
                curr.Source = CurrencySource.Safe;
		}

		var boosters = Rewards.Where(r => r is BoosterMailReward).Cast<BoosterMailReward>().ToList();
		foreach (var booster in boosters)
		{
			if(Id.StartsWith("achv"))
				booster.Source = CurrencySource.Achievement;
			if(Id.StartsWith("Feed"))
				booster.Source = CurrencySource.PetFeed;
            if (Id.StartsWith("MissingFor"))
                booster.Source = CurrencySource.MissingForNDays;
            if (Id.StartsWith("sfp"))
                booster.Source = CurrencySource.Safe;
        }

        // This runs last so that each reward is received with the Source set above.
        Rewards.ForEach(x => x.ReceiveReward());
    }

    public bool ReadXml(XmlReader reader)
    {
        reader.MoveToContent();
        PrefabName = reader.GetAttribute("prefabName");
        IconName = reader.GetAttribute("iconName");
        UISpriteName = reader.GetAttribute("uiSprite");
        TitleTextKey = reader.GetAttribute("titleTextKey");
        MailTextKey = reader.GetAttribute("mailTextKey");
        ButtonTextKey = reader.GetAttribute("buttonTextKey");
        ButtonIconName = reader.GetAttribute("buttonIconName");
        QuestId = reader.GetAttribute("questId");
        // A new list on each call means reading again replaces the old rewards instead of adding
        // to them.
        Rewards = new List<MailRewardBase>();

        try
        {
            reader.MoveToContent();
            // ReadToFollowing moves forward through the document to each later element named
            // "reward", nested or not, until none are left.
            while (reader.ReadToFollowing("reward"))
            {
                reader.MoveToContent();
                if (reader.NodeType == XmlNodeType.Element)
                {
                    // The attribute is read from the main reader, which is still on the reward
                    // element. The subtree reader limits the reward's own ReadXml to this element.
                    var subTreeReader = reader.ReadSubtree();
                    var type = reader.GetAttribute("type");
                    MailRewardBase reward = null;
                    switch (type)
                    {
                        case "coins": reward = new CoinsMailReward(); break;
                        case "currency": reward = new CurrencyMailReward(); break;
                        case "booster" : reward = new BoosterMailReward(); break;
                        case "cloth" : reward = new CharacterClothMailReward(); break;
                        case "lives" : reward = new LivesMailReward(); break;
						// An unknown or missing type leaves reward null, so the entry is skipped.
						// It is logged only when DebugMode2 is on.
						default: 
                            if (ResourceManager.GetGeneralSettings().DebugMode2)
                            {
                                Debug.LogFormat("Unknown action type: {0}", type);
                            }

                            break;
                    }
                    // A reward whose ReadXml returns false is dropped, and parsing goes on with
                    // the next one.
                    if (reward != null && reward.ReadXml(subTreeReader))
                    {
                        Rewards.Add(reward);
                    }
                }
            }
            // True even when some rewards were skipped.
            return true;
        }
        catch (Exception ex)
        {
            // On any exception the method returns false, and Rewards keeps the entries added
            // before the failure.
            Debug.LogError(ex.Message);
        }
        return false;
    }
}
