using Assets.Scripts.Cutscene;
using UnityEngine;

namespace Gifts
{
	/// <summary>
	/// Base of the gift nodes of a gift pack: an amount, the UI prefab that shows it, and what the
	/// gift does when applied or turned into a reward.
	/// </summary>
	public abstract class GiftNode : Node
	{
		[SerializeField]
		private int value;

		[SerializeField]
		private UIBaseGift prefab;

		public int Value
		{
			get { return value; }
		}

		public UIBaseGift GetPrefab()
		{
			return prefab;
		}

		public abstract void ApplyGift();

		public abstract BaseReward ConvertToReward();
	}
}
