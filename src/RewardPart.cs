/*
 * Event part holding level-keyed reward packs, each with a Received flag. A reward can be applied
 * by index or by level. Saving records the levels that have been received, and loading marks
 * matching rewards as received again.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DG.Tweening;
using Match3Level;

[Serializable]
public class RewardPart : EventPart
{

    public List<RewardEventData> rewards;
    public override void OnInit()
    {

    }

    public virtual void ApplyReward(int index)
    {
        rewards[index].pack.Use();
        rewards[index].Received = true;
    }

    public void ReceivedReward(int index)
    {
        rewards[index].Received = true;
    }

    public void ApplyRewardByLevel(int level)
    {
        // The scan runs from the end and applies only the first unreceived reward whose level is
        // at or below the given level. Example: with reward levels 5, 10 and 15 and level 12, only
        // the level 10 reward is applied.
        for (int i = rewards.Count - 1; i >= 0; i--)
        {
            var reward = rewards[i];
            if (reward.Received == false && level >= reward.level)
            {
                reward.pack.Use();
                reward.Received = true;
                return;
            }
        }
    }

    public override void Load(EventData.SEvent sEvent)
    {
        base.Load(sEvent);
        for (int i = 0; i < sEvent.rewards.Count; i++)
        {
            // Rewards are matched by level, so with duplicate levels only the first match is
            // marked.
            var reward = rewards.Find(x => x.level == sEvent.rewards[i]);
            if (reward != null)
            {
                reward.Received = true;
            }

        }
    }

    public override void Save(EventData.SEvent sEvent)
    {
        // Received levels are appended to the list already held in the save data rather than
        // replacing it.
        List<int> list = sEvent.rewards;
        for (int i = 0; i < rewards.Count; i++)
        {
            if(rewards[i].Received){
                list.Add(rewards[i].level);
            }
            
        }
        base.Save(sEvent);

    }

}
