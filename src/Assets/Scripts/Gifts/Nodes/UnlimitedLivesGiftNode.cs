/*
 * Gift node for unlimited lives: ApplyGift passes Value times 60 to the game controller, while
 * ConvertToReward passes the raw Value on.
 */
using UnityEngine;
using Assets.Scripts.Cutscene;
using Gifts;

namespace Assets.Scripts.Gifts.Nodes
{
	[NodeGroup("Default/UnlimitedLives")]
	public class UnlimitedLivesGiftNode : GiftNode
	{
		public override void ApplyGift()
		{
			MonoSingleton<GameController>.Instance.AddUnlimitedLives(Value * 60);
		}

		public override BaseReward ConvertToReward()
		{
			return new UnlimitedLivesReward(Value);
		}
	}
}
