/*
 * Line event that is split into groups and can hand out chest rewards per level. StartEvent picks
 * the first available GroupPart, publishes its id and the FUE flag to LevelLoadController, and
 * starts only when all start conditions hold. The current group and FUE flag are kept in a
 * group-specific save record and pushed back to LevelLoadController on load. After each update, if
 * the current group's reward pack has an unsent child pack for the current level and no chest
 * window is queued, a reward chest popup is queued, and ShowPopup is held back meanwhile.
 */
using Assets.Scripts.Core;
using Assets.Scripts.Cutscene;
using Products;
using System.Collections.Generic;
using System.Linq;
using Match3Engine;
using UnityEngine;

namespace LineEvent
{
    [CreateAssetMenu(menuName = "SpecialEvent/GroupSpecialEventItem")]
    public class GroupSpecialEventItem : LineEventItem
    {
        [HideInInspector]
        public List<ConditionNode> startConditions = new List<ConditionNode>();
        
        public string CurrentGroup { get; set; }

        public bool IsFue { get; set; } 
        
        protected bool isWindowWindowInQueue = false;
        protected Products.ProductsPackWithLevel reward;
        
        List<ConditionNode> m_StartConditions;

        /// <summary>
        /// Built once from startConditions on first access; later changes to the serialized list
        /// are not picked up.
        /// </summary>
        public List<ConditionNode> StartConditions
        {
            get
            {
                if (m_StartConditions == null)
                {
                    m_StartConditions = new List<ConditionNode>();
                    for (int i = 0; i < startConditions.Count; i++)
                    {
                        m_StartConditions.Add(startConditions[i]);
                    }
                }
                return m_StartConditions;
            }
        }
        
        public override bool IsAvailable()
        {
            // Also requires the current level to be below the maximum taken from the
            // LevelEventPart.
            return base.IsAvailable() && CurrentLevel < MaxLevel;
        }

        public override bool IsfullAvailable()
        {
            if (StartConditions.Count == 0)
            {
                return (base.IsfullAvailable());
            }

            // Each condition refreshes its state before all of them are checked; any false one
            // blocks the event.
            StartConditions.ForEach(x => x.Update());
            return StartConditions.All(x => x.GetState());
        }

        public override void StartEvent()
        {
            if (IsStarted())
            {
                return;
            }

            // With no group available yet the event waits for one. Group and FUE flag are published
            // before the availability check, so they are set even if the event does not start.
            GroupPart activePart = this.GetPart<GroupPart>( x => x.IsAvailable );
            if (activePart == null)
            {
                return;
            }
            CurrentGroup = activePart.GroupId;
            LevelLoadController.AdditionGroup = CurrentGroup;
            LevelLoadController.IsFUEEvent = IsFue;
            
            if (!IsfullAvailable())
            {
                return;
            }
            base.StartEvent();
        }

        /// <summary>
        /// Save and Load cast the record to SGroupEvent, so they rely on records created here; any
        /// other type throws InvalidCastException.
        /// </summary>
        protected override EventData.SEvent CreateNewSaveData()
        {
            return new EventData.SGroupEvent();
        }

        public override void Save( EventData.SEvent sEventData )
        {
            base.Save(sEventData);
            EventData.SGroupEvent sEvent = (EventData.SGroupEvent) sEventData;
            // The FUE flag is refreshed from LevelLoadController before writing, so the value
            // currently set there is what gets saved.
            IsFue = LevelLoadController.IsFUEEvent;
            sEvent.group = CurrentGroup;
            sEvent.ISFue = IsFue;
        }
        
        public override void Load( EventData.SEvent sEventData )
        {
            base.Load(sEventData);
            EventData.SGroupEvent sEvent = (EventData.SGroupEvent) sEventData;
            CurrentGroup = sEvent.group;
            IsFue = sEvent.ISFue;

            // Republished so that level loading sees the restored group and FUE state.
            LevelLoadController.AdditionGroup = CurrentGroup;
            LevelLoadController.IsFUEEvent = IsFue;
        }

        public override void UpdateEvent()
        {
            base.UpdateEvent();

            if (IsRewardEnable())
            {
                TryOpenChest();
            }
        }

        public override void ShowPopup()
        {
            if (!IsfullAvailable())
            {
                return;
            }

            // A pending reward suppresses the regular popup, and the chest window is shown
            // instead.
            if (IsRewardEnable())
            {
                return;
            }
            base.ShowPopup();
        }

        public override int MaxLevel
        {
            get
            {
                LevelEventPart levelEventPart = GetPart<LevelEventPart>();
                if (levelEventPart != null)
                {
                    return levelEventPart.MaxLevel;
                }
                // Without a LevelEventPart the maximum is 0, which makes IsAvailable false and
                // IsEventEnd true for any non-negative level.
                return 0;
            }
        }

        public override bool IsEventEnd()
        {
            return base.IsEventEnd() || !(CurrentLevel < MaxLevel);
        }

        protected void TryOpenChest()
        {
            // Set before queuing so IsRewardEnable returns false while the window waits, which
            // keeps a second chest from being queued for the same reward.
            isWindowWindowInQueue = true;
            
            var popup = UIMainController.Instance.GetWindow<UIRewardChestPopup>("RewardChestPopup");
            popup.SetData(reward, CurrencySource.Event);
            // Closing the chest marks the present as received, clears the queue flag and saves at
            // once.
            popup.OnWindowClosed += () =>
            {
                IsPresentReceived = true;
                isWindowWindowInQueue = false;
                StorageController.Instance.SaveAll();
            };
            
            popup.OpenWindowInQueue();
        }
        
        protected bool IsRewardEnable()
        {
            if (IsPresentReceived)
            {
                return false;
            }
            GroupPart currentGroup = this.GetPart<GroupPart>( x => x.GroupId == CurrentGroup);
            if (currentGroup == null || isWindowWindowInQueue)
            {
                return false;
            }
            
            List<ProductsPackWithLevel> list =  currentGroup.RewardPack.ChildPacks;
            LevelEventPart levelEventPart = GetPart<LevelEventPart>();

            // Besides the return value, this stores the found pack in reward, which TryOpenChest
            // passes to the popup, so this check must run first. For example, at CurrentLevel 4 a
            // child pack with Level 4 and IsNeedSend set is picked.
            reward = list.Find(x => x.Level == CurrentLevel && x.IsNeedSend);
            if (reward == null)
            {
                return false;
            }

            return true;
        }
    }
}
