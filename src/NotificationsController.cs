/*
 * Schedules and cancels local device notifications through a notification system created in the
 * constructor. ScheduleAllLocalNotifications runs once until CancelAllLocalNotifications clears
 * its flag. It queues reminders for heart recovery, building quests still in progress, pet feeding
 * cooldowns, a chest when the match-3 level ends in 9, and the next daily bonus. Each reminder
 * gets a localized title and text from the "Notifications" section and an absolute scheduled time,
 * and is handed over with an icon name. Helpers for missing-for-N-days, reward-for-N-days and test
 * reminders are also defined.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.Core;
using Assets.Scripts.Quests;

public class NotificationsController
{
    private INotificationSystem _notificationSystem;
    /// <summary>
    /// Set by ScheduleAllLocalNotifications and cleared only by CancelAllLocalNotifications.
    /// </summary>
    private bool _allSheduled;

    public NotificationsController()
    {
        this._notificationSystem = this.GetNotificationSystem();
    }

    public void RegisterForNotifications()
    {
        if (this._notificationSystem != null)
        {
            this._notificationSystem.RegisterForNotifications();
            // Registering also clears pending notifications on the system, but it leaves
            // _allSheduled unchanged.
            this._notificationSystem.CancelAllLocalNotifications();

        }
    }

    public void ScheduleAllLocalNotifications()
    {
        if (_allSheduled)
        {
            return;
        }
        // The flag is set before any step runs, so an exception in a later step still blocks
        // rescheduling until a cancel.
        _allSheduled = true;

        this.ScheduleHeartsRecoveryNotifications();
        this.ScheduleBuildingsNotifications();
        this.SchedulePetNotifications();
        this.ScheduleChestRewardNotifications();
        this.ScheduleDailyBonusNotification();
    }

    /// <summary>
    /// With no notification system, the request is silently dropped.
    /// </summary>
    public void ScheduleLocalNotification(LocalNotification localNotification, string largeIcon)
    {
        if (this._notificationSystem != null)
        {
            this._notificationSystem.ScheduleLocalNotification(localNotification, largeIcon);
        }
    }

    public void CancelAllLocalNotifications()
    {
        if (ResourceManager.GetGeneralSettings().DebugLocalNotify)
        {
            Debug.LogFormat("[NotificationsController.CancelAllLocalNotifications] {0}", this._notificationSystem != null );
        }
        // Cleared even when there is no notification system, so the next
        // ScheduleAllLocalNotifications call runs again.
        this._allSheduled = false;
        if (this._notificationSystem != null)
        {
            this._notificationSystem.CancelAllLocalNotifications();
        }
    }

    private INotificationSystem GetNotificationSystem()
    {
        // Always an Android system, whatever the platform.
        return new AndroidNotificationSystem();
    }

    private void ScheduleDailyBonusNotification()
    {


        int lastDailyBonusShowTime = StorageController.Instance.Progress.LastDailyBonusShowTime ;

        // 86400 seconds is one day. For example, a last show at 1,000,000 schedules the reminder
        // at 1,086,400, and it is skipped if that moment has already passed.
        int scheduledTime = lastDailyBonusShowTime + 86400;
        if (scheduledTime > DateTimeUtils.GetCurrentTime())
        {
            LocalNotification localNotification = new LocalNotification();
            localNotification.notificationTitle = Language.Get("DailyBonusReward.Title", "Notifications");
            localNotification.notificationText = Language.Get("DailyBonusReward.Text", "Notifications");
            localNotification.scheduledTime = scheduledTime;
            this.ScheduleLocalNotification(localNotification, "ic_missing_for_n_days");
        }
    }

    private void ScheduleChestRewardNotifications()
    {
        int level = GameController.Instance.GetMatch3Level(false, true);
        // Levels such as 9, 19 or 29 qualify. The reminder fires 21600 seconds, or six hours, from
        // now.
        if (level % 10 == 9)
        {
            LocalNotification localNotification = new LocalNotification();
            localNotification.notificationTitle = Language.Get("ChestReward.Title", "Notifications");
            localNotification.notificationText = Language.Get("ChestReward.Text", "Notifications");
            localNotification.scheduledTime = DateTimeUtils.GetCurrentTime() + 21600; //6 hours
            this.ScheduleLocalNotification(localNotification, "ic_missing_for_n_days");
        }
    }

    private void ScheduleHeartsRecoveryNotifications()
    {
        int time;
        // The out value is used directly as the absolute scheduled time.
        if (GameController.Instance.IsWaitingForNextHeart(out time))
        {
            LocalNotification localNotification = new LocalNotification();
            localNotification.notificationTitle = Language.Get("HeartsRecovered.Title", "Notifications");
            localNotification.notificationText = Language.Get("HeartsRecovered.Text", "Notifications");
            localNotification.scheduledTime = time;
            this.ScheduleLocalNotification(localNotification, "ic_heart_recovered");
        }
    }

    private void ScheduleBuildingsNotifications()
    {
        // Returns without scheduling when no QuestSystem instance exists yet.
        if(!QuestSystem.HasInstance)
        {
            return;
        }

        foreach (Quest quest in QuestSystem.Instance.AllQuests.Values)
        {
            if (quest.Status != Quest.State.Building)
            {
                continue;
            }
            
            // Remaining time only filters out finished quests, while the notification time comes
            // from GetEndTime.
            int timeLeft = quest.GetRemainingTime();
            if(timeLeft <= 0)
            {
                continue;
            }

            LocalNotification localNotification = new LocalNotification();
            localNotification.notificationTitle = Language.Get("BuildingRepaired.Title", "Notifications");
            localNotification.notificationText = Language.Get("BuildingRepaired.Text", "Notifications");
            localNotification.scheduledTime = quest.GetEndTime();
            this.ScheduleLocalNotification(localNotification, null);
        }
    }

    private void ScheduleMissingForNDaysNotifications()
    {
        // Schedules reminders for days 1 through 5.
        for (int i = 1; i < 6; i++)
        {
            this.ScheduleMissingForNDaysNotification(i);
        }
    }

    private void ScheduleRewardForNDaysNotifications()
    {
        foreach (int rewardDay in ResourceManager.GetGameSettings().rewardNDays)
        {
            this.ScheduleRewardForNDaysNotification(rewardDay);
        }
    }

    private void ScheduleMissingForNDaysNotification(int rewardDay)
    {
        // The offset is counted from the current time, not from the last session. For example, day
        // 3 adds 259200 seconds.
        int scheduledTime = rewardDay * 86400;
        LocalNotification localNotification = new LocalNotification();
        localNotification.notificationTitle = Language.Get("MissingForNDays.Title", "Notifications");
        localNotification.notificationText = Language.Get("MissingForNDays.Text", "Notifications");
        localNotification.scheduledTime = DateTimeUtils.GetCurrentTime() + scheduledTime;
        this.ScheduleLocalNotification(localNotification, "ic_missing_for_n_days");
    }

    private void SchedulePetNotifications()
    {
        // Without a FeedingController, no pet reminders are scheduled, and an error is logged only
        // under DebugMode2.
        if(!FeedingController.HasInstance)
        {
            if (ResourceManager.GetGeneralSettings().DebugMode2)
            {
                Debug.LogError("[NotificationsController.SchedulePetNotifications] FeedingController.Instance is null!");
            }
            return;
        }

        IEnumerable<FeedableCharacter> chars = FeedingController.Instance.GetFeedableCharacters();
        foreach (FeedableCharacter target in chars)
        {
            if (target == null)
            {
                continue;
            }
            int cooldown = 0;
            // Reliable server time gives cooldown as CooldownEnd minus server time. Otherwise,
            // local elapsed time since the last feed is subtracted from that feed's cooldown. For
            // example, a 3600-second cooldown fed 1000 seconds ago leaves 2600.
            GameServerTimerResult timeResult = GameServer.Instance.GetServerTime();
            if (timeResult.status == GameServerTimerStatus.Reliable)
            {
                cooldown = target.CooldownEnd - timeResult.value;
            }
            else
            {
                cooldown = target.LastFeedCooldown - (DateTimeUtils.GetCurrentTime() - target.LastFeedingTime);
            }

            if (ResourceManager.GetGeneralSettings().DebugLocalNotify)
            {
                Debug.LogFormat("[NotificationsController.SchedulePetNotifications] char: {0}, timeLeft: {1}, feeds: {2}, stages: {3}", target.PetKey, cooldown, target.FeedTimes, target.LastFeedStagesCount);
            }
            if (cooldown > 0)
            {
                LocalNotification localNotification = new LocalNotification();
                // Only characters whose FeedTimes is exactly 2 get the reward wording.
                if (target.FeedTimes != 2)
                {
                    localNotification.notificationTitle = Language.Get("FeedPet.Title", "Notifications");
                    localNotification.notificationText = Language.Get("FeedPet.Text", "Notifications");
                }
                else
                {
                    localNotification.notificationTitle = Language.Get("FeedPetAndGetReward.Title", "Notifications");
                    localNotification.notificationText = Language.Get("FeedPetAndGetReward.Text", "Notifications");
                }

                localNotification.scheduledTime = DateTimeUtils.GetCurrentTime() + cooldown;
                // Pet key "Chicko" selects one icon, and every other pet gets the horse icon.
                this.ScheduleLocalNotification(localNotification, target.PetKey == "Chicko" ? "ic_feed_pet_text" : "ic_feed_horse_text");
            }
        }
    }

    private void ScheduleRewardForNDaysNotification(int rewardDay)
    {
        int createTime = GlobalStorageController.Instance.LocalStorage.GetLocalSaves(false).progressData.CreateTime;
        // Counted from the profile creation time in local saves, so only reward days still in the
        // future are scheduled.
        int scheduledTime = createTime + rewardDay * 86400;
        if (scheduledTime > DateTimeUtils.GetCurrentTime())
        {
            LocalNotification localNotification = new LocalNotification();
            localNotification.notificationTitle = Language.Get("RewardForNDays.Title", "Notifications");
            localNotification.notificationText = Language.Get("RewardForNDays.Text", "Notifications");
            localNotification.scheduledTime = scheduledTime;
            this.ScheduleLocalNotification(localNotification, "ic_missing_for_n_days");
        }
    }

    private void ScheduleTestNotification()
    {
        // Ten seconds from now.
        int scheduledTime = 10; //10 secs
        LocalNotification localNotification = new LocalNotification();
        localNotification.notificationTitle = Language.Get("HeartsRecovered.Title", "Notifications");
        localNotification.notificationText = Language.Get("HeartsRecovered.Text", "Notifications");
        localNotification.scheduledTime = DateTimeUtils.GetCurrentTime() + scheduledTime;
        this.ScheduleLocalNotification(localNotification, null);
    }
}
