/*
 * Builds a list of rewards from a JSON array, from offer response rewards or from a ready list. It
 * can grant them all or look up the first coins or unlimited-lives reward.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts;
using SimpleJSON;
using GS.Models.Responses;

public class RewardsList
{
    public List<BaseReward> Rewards;

    public RewardsList(JSONArray rewardsJSON)
    {
        Rewards = new List<BaseReward>();

        for (int i = 0; i < rewardsJSON.Count; i++)
        {
            // The id is matched to RewardType ignoring case; an unknown id or a non-numeric amount
            // throws and stops construction.
            var type = (RewardType)Enum.Parse(typeof(RewardType), rewardsJSON[i]["id"], true);
            int amount = int.Parse(rewardsJSON[i]["amount"]);
            var reward = BaseReward.CreateRewardByType(type, amount);

            Rewards.Add(reward);
        }
    }

    public RewardsList(List<ResponseOffer.Reward> responseRewards, CurrencySource source)
    {
        Rewards = new List<BaseReward>();

        foreach (var responseReward in responseRewards)
        {
            var type = (RewardType)Enum.Parse(typeof(RewardType), responseReward.Id, true);
            var reward = BaseReward.CreateRewardByType(type, responseReward.Amount);
            // Only rewards built from an offer response carry a currency source.
            reward.Source = source;
            this.Rewards.Add(reward);
        }
    }

    public RewardsList(List<BaseReward> rewards)
    {
        // The given list is used as is, so later changes to it show here too.
        Rewards = rewards;
    }

    public void ReceiveAllRewards(bool purchased = false)
    {
        Rewards.ForEach(x => x.ReceiveReward());
    }

    public CoinsReward GetCoinsReward()
    {
        // Returns null when no reward of that type is present.
        return Rewards.FirstOrDefault(x => x is CoinsReward) as CoinsReward;
    }

    public UnlimitedLivesReward GetUnlimitedLivesReward()
    {
        return Rewards.FirstOrDefault(x => x is UnlimitedLivesReward) as UnlimitedLivesReward;
    }
}
