/*
 * Scriptable asset holding gift nodes: the abstract base offers indexed access and bulk
 * application, and GiftsPack backs both with a serialized list, applying gifts in list order.
 */
using UnityEngine;
using System.Collections.Generic;
using Assets.Scripts.Cutscene;

namespace Gifts
{
	public abstract class BasePack : ScriptableObject
	{
		public string giftsName = "Gifts";

		public abstract GiftNode GetGift(int index);
		public abstract void ApplyAllGifts();
	}

	[CreateAssetMenu(menuName = "Gifts/Packs/Default pack")]
	public class GiftsPack : BasePack
	{
		public List<GiftNode> giftList = new List<GiftNode>();

		public override GiftNode GetGift(int index)
		{
			return giftList[index];
		}

		public override void ApplyAllGifts()
		{
			for (int i = 0, countI = giftList.Count; i < countI; i++)
			{
				GetGift(i).ApplyGift();
			}
		}
	}
}
