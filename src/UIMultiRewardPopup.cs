/*
 * Mail popup that lays out one item for each mail reward, with a plus sign between neighbours. It
 * respawns them as soon as mail is set unless a subclass turns InstantMailSpawn off.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIMultiRewardPopup : UIBaseMailPopup
{
    public UIAdvancedLayoutGroup layourGroup;
    
    private List<UIRewardItem> _rewardItems = new List<UIRewardItem>();
    private List<GameObject> _plusItems = new List<GameObject>();

    public virtual bool InstantMailSpawn
    {
        get
        {
            return true;
        }
    }

    protected override void SetMail(Mail mail)
    {
        base.SetMail(mail);
        if (InstantMailSpawn)
        {
            RespawnMail();
        }
    }

    /// <summary>
    /// Old items are destroyed before new ones are made, so repeated calls never duplicate rows;
    /// three rewards give reward, plus, reward, plus, reward, followed by a layout rebuild.
    /// </summary>
    protected void RespawnMail()
    {
        foreach (var rewardItem in _rewardItems)
        {
            Destroy(rewardItem.gameObject);
        }
        _rewardItems.Clear();

        foreach (var plusItem in _plusItems)
        {
            Destroy(plusItem);
        }
        _plusItems.Clear();
        
        int i = 0;
        foreach (var mailReward in _mail.Rewards)
        {
            // The counter skips the plus sign before the first reward only.
            if (i != 0)
            {
                var plusPrefab = ResourceManager.GetResource<GameObject>("RewardPrefabs", "DayCompletePlus");
                var plusTextObject = Instantiate<GameObject>(plusPrefab);
                plusTextObject.transform.SetParent(layourGroup.transform, false);
                _plusItems.Add(plusTextObject);
            }
            
            var prefab = ResourceManager.GetResource<GameObject>("RewardPrefabs", mailReward.GetUIPrefabName());
            var rewardItem = Instantiate<GameObject>(prefab).GetComponent<UIRewardItem>();
            rewardItem.SetReward(mailReward);
            rewardItem.transform.SetParent(layourGroup.transform, false);

            _rewardItems.Add(rewardItem);

            i++;
        }

        layourGroup.RebuildLayout();
    }
}
