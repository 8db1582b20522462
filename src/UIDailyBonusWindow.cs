/*
 * Shows a row of daily bonus reward views and grants the current day's reward when collected.
 */
using System;
using System.Collections.Generic;
using Products;
using UnityEngine;

public class UIDailyBonusWindow : UIBaseWindow
{
	[SerializeField]
	private Transform _container;
	[SerializeField]
	private UIDailyBonusReward _prefab;
	private readonly List<UIDailyBonusReward> _rewardItems = new List<UIDailyBonusReward>();
	private BaseProduct _currentReward;
	private Action _gotRewardCallback;
	public static event Action<string> OnGetDailyBonus;

	public override void OpenWindow(object paramsData)
	{
		base.OpenWindow(paramsData);
		base.OpenWindow();
		DailyBonusWindowContent dailyBonusWindowContent = paramsData as DailyBonusWindowContent;
		if (dailyBonusWindowContent != null)
		{
			SetData(dailyBonusWindowContent.DaysData, dailyBonusWindowContent.CurrentDayReward, null);
		}
	}

	/// <summary>
	/// Reuses existing item views and instantiates new ones only when data has more entries: with 5
	/// views and 7 days, two are created. Views beyond data.Count keep their old data and stay in
	/// the container.
	/// </summary>
	public void SetData(List<DailyBonusRewardData> data, BaseProduct reward, Action gotRewardCallback)
	{
		_gotRewardCallback = gotRewardCallback;
		_currentReward = reward;
		for (int i = 0; i < data.Count; i++)
		{
			if (_rewardItems.Count < i + 1)
			{
				UIDailyBonusReward uIDailyBonusReward = UnityEngine.Object.Instantiate(_prefab);
				uIDailyBonusReward.transform.SetParent(_container);
				uIDailyBonusReward.transform.localScale = Vector3.one;
				_rewardItems.Add(uIDailyBonusReward);
			}
			_rewardItems[i].SetData(data[i]);
		}
	}

	/// <summary>
	/// Uses the reward, queues it for display, raises the event and closes, then runs the callback
	/// last. OpenWindow passes a null callback, so a callback comes only from a direct SetData
	/// call.
	/// </summary>
	public void CollectRewardButtonClick()
	{
		RewardDisplayer window = UIMainController.Instance.GetWindow<RewardDisplayer>("RewardDisplayer");
		_currentReward.Use();
		window.QueueRewardsList(new List<BaseProduct> { _currentReward });
		EventHelper.SafeCall(UIDailyBonusWindow.OnGetDailyBonus, "OnGetDailyBonus");
		CloseWindow();
		EventHelper.SafeCall(_gotRewardCallback);
	}

	/// <summary>
	/// Escape collects the reward instead of dismissing it.
	/// </summary>
	public override void TryCloseWindowByEscapeButton()
	{
		CollectRewardButtonClick();
	}
}
