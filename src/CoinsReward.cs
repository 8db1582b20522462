/*
 * Fixed-amount coin reward: its coins value is the amount, and receiving it credits that many
 * coins to GameController.
 */
using UnityEngine;

public class CoinsReward : BaseReward
{
	public CoinsReward(int amount, CurrencySource? source = null) : base(amount)
	{
		Source = source;
	}

	public override int GetCoinsValue()
	{
		return _amount;
	}

	public override void ReceiveReward()
	{
		// Without a source, the coins are credited as CurrencySource.None.
		MonoSingleton<GameController>.Instance.AddRewardCoins(_amount, Source ?? CurrencySource.None);
	}

	public override string GetUIPrefabName()
	{
		return "coins";
	}

	public override Sprite GetIcon()
	{
		return GameIconsSettings.Asset.CurrencyIcons[SoftCurrencyType.Coins];
	}
}
