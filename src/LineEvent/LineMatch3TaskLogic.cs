/*
 * Handles rewards after a line-event match-3 level is won. If the active line part is available
 * and the current level is below the highest reward-pack level, it forwards the rewards to the
 * base class, advances CurrentLevel and clears IsPresentReceived. It then reports analytics. On a
 * key level it reports the pack's products as a Reward, and also reports Passed when the last
 * reward level is reached. On any other level it reports an Update with the number of levels until
 * the next reward.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Cutscene;
using Assets.Scripts.Quests;
using Match3Engine;
using Products;
using RanchoBlastAnalytics;
using UnityEngine;

namespace LineEvent
{
    [NodeGroup("Line")]
    public class LineMatch3TaskLogic : Match3TaskLogicEventPart
    {
        protected LineEventItem m_LineEventItem;

        private int _levelsTillReward = 0;
        
        public override void OnInit()
        {
            m_LineEventItem = (LineEventItem) EventItem;
        }

        public override void SendRewardsBeforeConvert(List<Match3Level.LevelReward> rewards) {
            if (m_LineEventItem == null) {
                DebugHelper.LogError("m_LineEventItem is null!!!", DebugLogType.Important);
                return;
            }

            LineEventPart part = m_LineEventItem.GetActivePart();
            if (part && part.IsAvailable) {
                // maxCount is the highest pack level. For example, with packs at levels 3, 6 and
                // 10 and CurrentLevel at 10, nothing below runs.
                var maxCount = part.Reward.ChildPacks.Max(x => x.Level);
                if (maxCount > m_LineEventItem.CurrentLevel) {
                    base.SendRewardsBeforeConvert(rewards);
                    
                    // Everything below uses the incremented level.
                    m_LineEventItem.CurrentLevel++;
                    m_LineEventItem.IsPresentReceived = false;

                    var rewardPacks = part.Reward.ChildPacks;
       
                    // The sorted copy of pack levels is used to find the final level and the next
                    // reward level, independent of the order of ChildPacks.
                    var rewardLvls = new int[rewardPacks.Count];
                    
                    for (int i = 0; i < rewardPacks.Count; ++i)
                    {
                        rewardLvls[i] = rewardPacks[i].Level;
                    }
                    
                    System.Array.Sort(rewardLvls);
                    
                    var stageIndex = -1;
                    if (part.IsOnKeyLevel(out stageIndex))
                    {
                        var pack = part.Reward.ChildPacks[stageIndex];

                        if (stageIndex < part.Reward.ChildPacks.Count - 1)
                        {
                            var nextPack = part.Reward.ChildPacks[stageIndex + 1];
                            _levelsTillReward = nextPack.Level - m_LineEventItem.CurrentLevel;
                        }
                        
                        for (int i = 0; i < pack.Products.Count; i++) {
                            var product = pack.Products[i];
                            SpecialEventAnalyticsObject.rewards.Add(new SpecialEventAnalyticsObject.Reward
                            {
                                id = product.Source.Id,
                                amount = product.Count
                            });
                        }

                        SpecialEventAnalyticsObject.rewardStageLine = stageIndex + 1;
                        // On a key level, the distance to the next reward is reported as 0.
                        SpecialEventAnalyticsObject.levelsTillNextReward = 0;
                        
                        RanchoBlastAnalyticsController.Instance.TrackSpecialEvent(m_LineEventItem, SpecialEventAction.Reward);

                        // The last element of the sorted array is the highest pack level, so
                        // Passed is reported only when the new level equals it.
                        if (rewardLvls[rewardPacks.Count - 1] == m_LineEventItem.CurrentLevel)
                            RanchoBlastAnalyticsController.Instance.TrackSpecialEvent(m_LineEventItem, SpecialEventAction.Passed);
                    }
                    else
                    {
                        // Takes the first sorted level above the current one. With levels 3, 6 and
                        // 10 and current level 4, this reports 2. If no level is above, the field
                        // is left unchanged.
                        foreach (var packLvl in rewardLvls)
                        {
                            if (packLvl > m_LineEventItem.CurrentLevel)
                            {
                                SpecialEventAnalyticsObject.levelsTillNextReward = packLvl - m_LineEventItem.CurrentLevel;
                                break;
                            }
                        }
                        
                        RanchoBlastAnalyticsController.Instance.TrackSpecialEvent(m_LineEventItem, SpecialEventAction.Update);   
                    }
                }
            }
        }
    }
}
