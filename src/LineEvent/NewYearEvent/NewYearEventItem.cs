/*
 * A line event whose full availability requires a named quest to be complete. Its availability
 * also requires CurrentLevel to be below MaxLevel. On each update it may queue a reward chest
 * popup for the pack at the current level; closing that popup marks the present received and saves
 * all data.
 */
using Assets.Scripts.Core;
using Assets.Scripts.Cutscene;
using Assets.Scripts.Quests;
using Match3Engine;
using UnityEngine;

namespace LineEvent.NewYearEvent {
   [CreateAssetMenu(menuName = "SpecialEvent/NewYearEventItem")]
   public class NewYearEventItem : LineEventItem {
      [SerializeField] private string     questOnEventAvailable;
      private                  bool       isWindowWindowInQueue;

      public override bool IsfullAvailable() {
         var quest = QuestSystem.Instance.GetQuestByName(questOnEventAvailable);
         return quest != null && quest.Status == Quest.State.Complete;
      }

      public override bool IsAvailable() {
         return base.IsAvailable() && CurrentLevel < MaxLevel;
      }

      public override void UpdateEvent() {
         base.UpdateEvent();
         TryOpenChest();
      }

      protected void TryOpenChest() {
         var linePart = GetPart<LineEventPart>();

         // isWindowWindowInQueue stops a second chest popup from being queued while one is still
         // pending.
         if (linePart == null || isWindowWindowInQueue) {
            return;
         }

         var packList   = linePart.Reward.ChildPacks;
         // Matches a pack whose level equals CurrentLevel and that is flagged IsNeedSend, and only
         // while the present for this level has not been received.
         var rewardPack = packList.Find(x => x.Level == CurrentLevel && !IsPresentReceived && x.IsNeedSend);
         if (rewardPack == null) {
            return;
         }

         isWindowWindowInQueue = true;

         var window = UIMainController.Instance.GetWindow<UIRewardChestPopup>("RewardChestPopup");
         window.SetData(rewardPack, CurrencySource.Event);
         // On close, the present is marked received and the queue flag is cleared before saving,
         // so the next update does not queue the same pack again.
         window.OnWindowClosed += () => {
                                    IsPresentReceived     = true;
                                    isWindowWindowInQueue = false;
                                    StorageController.Instance.SaveAll(false, false, false);
                                 };
         window.OpenWindowInQueue();
      }
   }
}
