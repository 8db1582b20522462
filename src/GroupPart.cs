/*
 * Event part describing one group: its id, a reward pack, and a level window that decides whether
 * the group is available.
 */
using System;

using Assets.Scripts.Cutscene;

using Match3Engine;

using Products;

using UnityEngine;



[Serializable]
public class GroupPart : EventPart
{
    [SerializeField]
    protected string groupId;
    
    [SerializeField]
    protected AdditionalMatch3Data minLevelData;
    [SerializeField]
    protected AdditionalMatch3Data maxLevelData;
    
    [SerializeField]
    protected NestedProductsPackWithLevel rewardPack;
    
    public string GroupId 
    { 
        get { return groupId; }
    }

    public NestedProductsPackWithLevel RewardPack
    {
        get { return rewardPack; }
    }

    public override bool IsAvailable
    {
        get
        {
            int minLevel =
                GameController.Instance.GetMatch3Level(minLevelData.key, minLevelData.type);
            
            int maxLevel =
                GameController.Instance.GetMatch3Level( maxLevelData.key,
                    maxLevelData.type );
            
            // Two separate match-3 progress records may be checked. The minLevelData record must
            // have reached its level, and the maxLevelData record must not exceed its own. With
            // limits 10 and 30, current levels 12 and 25 pass, while 9 or 31 fail.
            return  minLevel >= minLevelData.level && maxLevel <= maxLevelData.level;
        }
    }

    public override void OnInit()
    {
        
    }
}
