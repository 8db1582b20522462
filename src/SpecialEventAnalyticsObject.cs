/*
 * Static holder of special-event values for analytics. Clear resets the rewards, the group and the
 * level count, but leaves both reward stage fields as they are.
 */
using System.Collections.Generic;
using UnityEngine;

public static class SpecialEventAnalyticsObject
{
    public struct Reward
    {
        public string id;
        public int amount;
    }

    public static int levelsTillNextReward;
    public static int rewardStagePiggyBank;
    public static int rewardStageLine;
    public static string ABEventGroup;
    public static List<Reward> rewards = new List<Reward>();

    public static void Clear () {
        rewards.Clear();
        ABEventGroup = null;
        levelsTillNextReward = 0;
    }
    
}
