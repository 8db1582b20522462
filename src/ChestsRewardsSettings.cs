using System.Collections.Generic;
using Products;
using UnityEngine;

/// <summary>
/// Settings asset of the level chests: the level from which chests are given and the packs they
/// hold (one pack per ten levels above that level, going round the list).
/// </summary>
[CreateAssetMenu(menuName = "Settings/ChestsRewardsSettings")]
public class ChestsRewardsSettings : ScriptableObject
{
	[SerializeField] private int minChestLevel = 20;
	[SerializeField] private List<BaseProductsPack> productsPack = new List<BaseProductsPack>();

	public int MinChestLevel
	{
		get { return minChestLevel; }
	}

	public List<BaseProductsPack> ProductsPack
	{
		get { return productsPack; }
	}
}
