/*
 * Runs a chest that fills as the player clears match-3 levels and opens every step levels.
 * GameController supplies the level count, SetChestState locks the chest at a step boundary, and
 * UpdateEvent then plays a one-time cutscene for locked chests. UseReward applies the products
 * from GetReward and unlocks the chest for the next cycle. Save and Load keep the lock, cutscene
 * flag and rolled reward indexes in a per-level record inside SChestEvent, matched by type and
 * key. ChestEventItem owns the chest parts and routes calls to the one matching a level.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Cutscene;
using Assets.Scripts.Quests;
using Match3Engine;
using Products;
using UnityEngine;
using UnityEngine.Events;
using SEvent = EventData.SEvent;

namespace Chests
{
    [NodeGroup("Chests")]
    public class ChestPart : EventPart
    {
        [SerializeField]
        protected AssetBundleUIChestObject chest;
        [SerializeField]
        protected NestedWeightedProductsPack m_Pack;
        [SerializeField]
        protected NestedProductsPackWithLevel m_OverridePacks;

        public bool autoChestRewardMode = false;

        /// <summary>
        /// Identifies the level this chest tracks; step is the number of levels per chest cycle.
        /// </summary>
        public ChestMatch3Data match3Data;

        public int CurrentLevel
        {
            // One less than the level number GameController reports for this type and key.
            get { return MonoSingleton<GameController>.Instance.GetMatch3Level(match3Data.key, match3Data.type) - 1; }
        }
        public bool CutsceneViewed { get; set; }

        public int[] RewardIndexes
        {
            get
            {
                return m_RewardIndexes;
            }

            set
            {
                m_RewardIndexes = value;
            }
        }

        public virtual bool IsChestAvailable
        {
            get
            {
                return true;
            }
        }

        public virtual bool CanGetReward
        {
            get
            {
                // A chest is claimable exactly while it is locked.
                return m_LockChest;
            }
        }

        public virtual int CurrentProgress
        {
            get
            {
                // While unlocked, progress is the position inside the current cycle, e.g. step 5
                // and CurrentLevel 7 give 2; once locked it shows the full step.
                return !m_LockChest ? CurrentLevel % match3Data.step : match3Data.step;
            }
        }

        protected int[]
            m_RewardIndexes;

        public Assets.Scripts.Cutscene.QuestObject cutsceneObject;

        protected bool m_LockChest;

        public override void OnInit()
        {

        }

        public override void Save(SEvent sEvent)
        {
            base.Save(sEvent);

            SChestEvent chestEvent = (SChestEvent)sEvent;
            // Records are shared by all chest parts of the event, so the entry is matched on both
            // type and key.
            var level = chestEvent.match3Levels.Find(x => x.type == match3Data.type && x.key == match3Data.key);

            if (level == null)
            {
                // First save for this level creates its record, copying type, key and step from
                // the configured match3Data.
                var levelData = new ChestMatch3Data();

                levelData.type = match3Data.type;
                levelData.key = match3Data.key;
                levelData.step = match3Data.step;

                level = levelData;

                chestEvent.match3Levels.Add(level);
            }

            level.cutsceneViewed = CutsceneViewed;
            level.lockChest = m_LockChest;

            if (m_RewardIndexes != null)
            {
                // Copies the array so the saved record does not share storage with
                // m_RewardIndexes.
                level.rewardIndexex = new int[m_RewardIndexes.Length];
                m_RewardIndexes.CopyTo(level.rewardIndexex, 0);
            }
            else
            {
                level.rewardIndexex = null;
            }
        }

        public override void Load(SEvent sEvent)
        {
            base.Load(sEvent);

            SChestEvent chestEvent = (SChestEvent)sEvent;
            var level = chestEvent.match3Levels.Find(x => x.type == match3Data.type && x.key == match3Data.key);

            // With no saved record only the cutscene flag is reset; the lock and reward indexes
            // keep their current values.
            if (level == null)
            {
                CutsceneViewed = false;
            }
            else
            {
                CutsceneViewed = level.cutsceneViewed;
                m_LockChest = level.lockChest;

                if (level.rewardIndexex != null)
                {
                    m_RewardIndexes = new int[level.rewardIndexex.Length];
                    level.rewardIndexex.CopyTo(m_RewardIndexes, 0);
                }
                else
                {
                    m_RewardIndexes = null;
                }
            }
        }

        public List<Product> GetReward()
        {
            // Picks the level whose reward applies. A locked chest on a step boundary uses
            // CurrentLevel; otherwise it uses the next multiple of step. With step 5: locked at 10
            // gives 10, level 7 gives (7/5+1)*5 = 10, and unlocked at 10 gives 15.
            int neededLevel = (((CurrentLevel % match3Data.step == 0) && m_LockChest) ? CurrentLevel : ((CurrentLevel / match3Data.step) + 1) * match3Data.step);

            // A pack configured for exactly that level overrides the weighted pack.
            var pack = m_OverridePacks.ChildPacks.Find(x => x.Level == neededLevel);

            if(pack != null)
            {
               return pack.Products;
            }

            // m_RewardIndexes is passed by ref, so the call may fill or replace it; Save persists
            // whatever it holds.
            return m_Pack.GetWeightedProducts(ref m_RewardIndexes);
        }

        public UIChest GetChest()
        {
            return (chest != null ? chest.GetSource() : null);
        }

        public void SetChestState()
        {
            // Locks on any multiple of step, including CurrentLevel 0, and leaves an already
            // locked chest unchanged.
            if ((m_LockChest == false) && (CurrentLevel % match3Data.step == 0))
            {
                m_LockChest = true;
            }       
        }

        public void PlayCutscene()
        {
            // Plays at most once per chest cycle; UseReward clears the flag again.
            if (CutsceneViewed)
            {
                return;
            }

            if (!EventItem.IsStarted())
            {
                return;
            }

            if (!cutsceneObject)
            {
                Debug.LogWarning("Cutscene is null");

                // Without a cutscene, auto reward mode goes straight to the event popup.
                if (autoChestRewardMode)
                {
                    EventItem.ShowPopup();
                }

                return;
            }

            // Closes the FUE window and the bank popup if either is open before the cutscene
            // starts.
            UIGameFUEWindow fue = UIMainController.Instance.GetWindow<UIGameFUEWindow>("GameFUE");

            if(fue.CurrentWindowState != UIGameFUEWindow.WindowState.Closed)
            {
                fue.CloseWindow();
            }

            UIBankPopup bankPopup = UIMainController.Instance.GetWindow<UIBankPopup>("BankPopup");

            if (bankPopup.CurrentWindowState != UIGameFUEWindow.WindowState.Closed)
            {
                bankPopup.CloseWindow();
            }

            ActionManager.Instance.ReadFromScriptableObject(cutsceneObject, new Quest());
            ActionManager.Instance.DoStart();
            // Completion is reported through the static queue-finished event, so
            // OnCompleteCutscene must unsubscribe itself.
            ActionManager.OnQueueFinished += OnCompleteCutscene;

            // Set as soon as the cutscene is queued, so later UpdateEvent calls do not start it
            // again.
            CutsceneViewed = true;
        }

        private void OnCompleteCutscene()
        {
            if (autoChestRewardMode)
            {
                EventItem.ShowPopup();
                ActionManager.OnQueueFinished -= OnCompleteCutscene;
            }
        }

        public void UseReward()
        {
            // GetReward runs before the lock is cleared because the reward level it picks depends
            // on m_LockChest.
            var rewards = GetReward();

            for (int i = 0; i < rewards.Count; i++)
            {
                var reward = rewards[i];
                reward.Use();
            }

            // Resetting these three fields starts a fresh cycle: new reward roll, cutscene
            // replayable, chest unlocked.
            m_RewardIndexes = null;
            CutsceneViewed = false;
            m_LockChest = false;
        }
    }

    [CreateAssetMenu(menuName = "SpecialEvent/ChestsEventItem")]
    public class ChestEventItem : SpecialEventItem
    {
        protected override SEvent CreateNewSaveData()
        {
            return new SChestEvent();
        }

        public ChestPart GetActiveChestPart(Match2Type type, string key)
        {
            // Returns the first chest part matching both type and key, or null when none matches.
            ChestPart part = GetParts<ChestPart>().Find(x => x.match3Data.type == type && x.match3Data.key == key);

            return part;
        }

        public override void ShowPopup()
        {
            // With no popup name configured, no popup is shown.
            if(string.IsNullOrEmpty(popupName))
            {
                return;
            }

            base.ShowPopup();
        }

        public override void ShowNotificationItem()
        {
            if(notificationObject == null || string.IsNullOrEmpty(notificationObject.name))
            {
                return;
            }

            base.ShowNotificationItem();
        }

        public virtual void SetChestState(Match2Type type, string key)
        {
            ChestPart part = GetActiveChestPart(type, key);

            if (part)
            {
                part.SetChestState();
            }
        }

        /// <summary>
        /// After the base update, each locked chest gets a chance to play its cutscene.
        /// </summary>
        public override void UpdateEvent()
        {
            base.UpdateEvent();

            var chests = GetParts<ChestPart>();

            for(int i = 0; i < chests.Count; i++)
            {
                var chest = chests[i];

                if (chest.CanGetReward)
                {
                    chest.PlayCutscene();
                }
            }
        }
    }
}

[Serializable]
public class SChestEvent : SEvent
{
    public List<ChestMatch3Data> match3Levels = new List<ChestMatch3Data>();
}

/// <summary>
/// One serialized chest record per level type and key. The same type also serves as the chest's
/// configuration in ChestPart.match3Data.
/// </summary>
[Serializable]
public class ChestMatch3Data
{
    public Match2Type type;
    public string key;
    public int[] rewardIndexex;
    public int step;
    public bool cutsceneViewed;
    public bool lockChest;
}
