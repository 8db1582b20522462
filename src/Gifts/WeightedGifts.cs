/*
 * Gift node types that give currency, boosters or lives through the GameController singleton and
 * convert themselves to reward objects. The weighted variants take a serialized weight from
 * WeightedGiftNode, and their TrackGift bodies are empty. Lives gifts add hearts only while the
 * hearts limit is not reached; otherwise they open the lives-full popup and add nothing.
 */
using UnityEngine;
using Assets.Scripts.Cutscene;

namespace Gifts
{
	[NodeGroup("Weighted/Currency")]
	public class WeightedCurrencyGift : WeightedGiftNode, ICurrencyGift
	{
		[SerializeField]
		private SoftCurrencyType valueType;

		public SoftCurrencyType ValueType
		{
			get { return valueType; }
		}

		public override void ApplyGift()
		{
			MonoSingleton<GameController>.Instance.AddCurrency(Value, valueType);
		}

		public override void TrackGift() { }

		public override BaseReward ConvertToReward()
		{
			// Only coins map to a reward, so any other currency type makes ConvertToReward return
			// null.
			if (valueType == SoftCurrencyType.Coins)
			{
				return new CoinsReward(Value);
			}

			return null;
		}
	}

	[NodeGroup("Weighted/Booster")]
	public class WeightedBoosterGift : WeightedGiftNode, IBoosterGift
	{
        [SerializeField]
        private BoosterType valueType;

        public BoosterType ValueType
        {
            get { return valueType; }
        }

		public override void ApplyGift()
		{
			MonoSingleton<GameController>.Instance.AddBooster(valueType, Value);
		}

		public override void TrackGift() { }

        public override BaseReward ConvertToReward()
		{
			return new BoosterReward(valueType, Value);
		}
	}

	[NodeGroup("Default/Lives")]
	public class LivesGiftNode : GiftNode, ILivesGift
	{
		public override void ApplyGift()
		{
			// When the limit is reached, Value is not stored or carried over; only the popup is
			// shown.
			if (!MonoSingleton<GameController>.Instance.IsHeartsLimitReached())
			{
				MonoSingleton<GameController>.Instance.AddHearts(Value);
			}
			else
			{
				// The popup is looked up by the window name LivesFullPopup.
				var livesFullPopup = UIMainController.Instance.GetWindow<UILivesFullPopup>("LivesFullPopup");
				livesFullPopup.OpenWindow();
			}
		}

		public override BaseReward ConvertToReward()
		{
			// LivesRefillReward takes Value, but its ReceiveReward refills hearts without reading
			// the amount.
			return new LivesRefillReward(Value);
		}
	}

	[NodeGroup("Weighted/Lives")]
	public class WeightedLivesNode : WeightedGiftNode, ILivesGift
	{
		public override void ApplyGift()
		{
			// Same check as LivesGiftNode: hearts are added only below the limit, otherwise the
			// popup opens.
			if (!MonoSingleton<GameController>.Instance.IsHeartsLimitReached())
			{
				MonoSingleton<GameController>.Instance.AddHearts(Value);
			}
			else
			{
				var livesFullPopup = UIMainController.Instance.GetWindow<UILivesFullPopup>("LivesFullPopup");
				livesFullPopup.OpenWindow();
			}
		}

		public override void TrackGift() { }

		public override BaseReward ConvertToReward()
		{
			return new LivesRefillReward(Value);
		}
	}
}
