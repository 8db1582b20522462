/*
 * Decides on each check whether the daily bonus window is due, works out which bonus day comes
 * next from saved progress, and queues the window with the rewards for every configured day.
 * Settings are loaded on the first call and kept. Progress is read from StorageController and
 * written back only in the callback handed to the window.
 */
using System.Collections.Generic;
using UnityEngine;

using Assets.Scripts.Core;
using Products;

public class DailyBonus
{
    public const int ONE_DAY_PERIOD_MINS = 1440; // 60 * 24 = 1440
    
	DailyBonusSettings _settings;
	
    public void CheckDailyBonus(int absenceTime)
    {
		if(_settings == null)
		{
			_settings = ResourceManager.GetDailyBonusSettings();
			if(_settings == null)
			{
				Debug.LogError("[DailyBonus.CheckDailyBonus] Cant load DailyBonus Settings asset!");
				return;
			}
		}
		
        int lastDailyBonusDay = MonoSingleton<StorageController>.Instance.Progress.LastDailyBonusDay;
        int lastDailyBonusShowTime = MonoSingleton<StorageController>.Instance.Progress.LastDailyBonusShowTime;
		
		//проверка первой сессии
		if(lastDailyBonusShowTime == 0)
		{
			//для первой сессии время последнего показа = текущее время
	        MonoSingleton<StorageController>.Instance.Progress.LastDailyBonusShowTime = DateTimeUtils.GetCurrentTime();
	        MonoSingleton<StorageController>.Instance.SaveAll();
			return;
		}
		
        // The saved day is the starting point; a long absence resets it to 0 before the increment
        // below.
        int currentDailyBonusLevel = lastDailyBonusDay;

        if (ResourceManager.GetGeneralSettings().DebugDailyBonus) Debug.Log("[DAILY BONUS] check daily bonus: absence time: " + absenceTime 
			+ " last db level: " + lastDailyBonusDay + " last show/check time: " + lastDailyBonusShowTime);
        
		//две сессии назад запуск. сбросить дни!
        if (absenceTime > (2 * ONE_DAY_PERIOD_MINS)) currentDailyBonusLevel = 0;
        if (ResourceManager.GetGeneralSettings().DebugDailyBonus) Debug.Log("[DAILY BONUS] current time:" + DateTimeUtils.GetCurrentTime());		
		
        // Times are treated as seconds: delta/60 gives whole minutes, compared with 1440. A delta
        // of 86399 gives 1439, so nothing is shown; 86400 gives 1440, so the bonus proceeds.
        int delta = DateTimeUtils.GetCurrentTime() - lastDailyBonusShowTime;
		
        //не прошло 24 часа со времени последнего показа ДБ
		if (delta / 60 < ONE_DAY_PERIOD_MINS)
		{ 
            if (ResourceManager.GetGeneralSettings().DebugDailyBonus) Debug.Log("[DAILY BONUS] time from last show: " + delta);
			return;
		}
		
		//инкремент счетчика дней
        currentDailyBonusLevel++;

        // Levels run from 1 to 7 and wrap from 8 back to 1. A level reset to 0 becomes 1 here, so
        // the streak restarts at day one.
        if (currentDailyBonusLevel > 7)
		{
            currentDailyBonusLevel = 1;
		}
        if (ResourceManager.GetGeneralSettings().DebugDailyBonus) Debug.Log("[DAILY BONUS] current level:" + currentDailyBonusLevel);
		
		// Levels start at 1 but GetDayReward is indexed from zero, hence the minus one.
		Product rewardForCurrentDay = _settings.GetDayReward(currentDailyBonusLevel - 1);//actial reward
		
		//подготовка данных ДБ
		List<DailyBonusRewardData> rewards = new List<DailyBonusRewardData>();
		for(int i = 0, cnt = _settings.DaysCount; i < cnt; i++)
		{
			Product day = _settings.GetDayReward(i);
			DailyBonusDayState state = DailyBonusDayState.Completed;
			
			// For level 3, days 1 and 2 are Completed, day 3 is Actual and the rest are Next.
			if(currentDailyBonusLevel == i + 1)
			{
				state = DailyBonusDayState.Actual;
			}
			else if(currentDailyBonusLevel < i + 1)
			{
				state = DailyBonusDayState.Next;
			}
			
			DailyBonusRewardData data = new DailyBonusRewardData(day.Source.GetUIText(day.Count), state, i+1, day.Source.GetUI());
			
			rewards.Add(data);
		}
		
		if (ResourceManager.GetGeneralSettings().DebugDailyBonus)
		{
			string rewardName = rewardForCurrentDay.Source.ProductName;
			
			Debug.Log("[DAILY BONUS] call open DB window, days count: " + rewards.Count + " reward:" + rewardName + " count:" + rewardForCurrentDay.Count);
		}
		
        //открытие окна ежедневного бонуса
        UIDailyBonusWindow Dwindow = UIMainController.Instance.GetWindow<UIDailyBonusWindow>("DailyBonus");

		// The level is captured from this call. If the callback never runs, the show time stays
		// old, so the next check offers the same day again.
		Dwindow.SetData(rewards, rewardForCurrentDay, () =>
		{
			MonoSingleton<StorageController>.Instance.Progress.LastDailyBonusShowTime = DateTimeUtils.GetCurrentTime();
			MonoSingleton<StorageController>.Instance.Progress.LastDailyBonusDay = currentDailyBonusLevel;
			MonoSingleton<StorageController>.Instance.SaveAll();
		});
		
		UIMainController.Instance.OpenInQueue(Dwindow);
    }
}
