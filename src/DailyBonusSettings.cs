/*
 * Designer-set list of daily bonus rewards, indexed by zero-based day.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Settings/DailyBonusSettings")]
public class DailyBonusSettings : ScriptableObject
{
	[SerializeField] private List<Products.Product> _daysRewards = new List<Products.Product>();
	
	public int DaysCount
	{
		get { return _daysRewards.Count; }
	}

	public Products.Product GetDayReward(int day)
	{
		// Days outside 0..DaysCount-1 yield null, so callers must handle a missing reward.
		if (day >= 0 && day < _daysRewards.Count)
		{
			return _daysRewards[day];
		}

		return null;
	}
}
