using System;
using UnityEngine;

/// <summary>
/// Something the player receives: an amount of one kind, with the currency source it is booked
/// under (none given: each reward uses its own default).
/// </summary>
public abstract class BaseReward
{
	protected int _amount;

	protected BaseReward(int amount)
	{
		_amount = amount;
	}

	public CurrencySource? Source { get; set; }

	public int GetAmount()
	{
		return _amount;
	}

	/// <summary>
	/// Coins this reward is worth; only coin rewards count.
	/// </summary>
	public virtual int GetCoinsValue()
	{
		return 0;
	}

	public abstract void ReceiveReward();

	public abstract string GetUIPrefabName();

	/// <summary>
	/// Filled into an offer's reward prefab name template, e.g. "offer_reward_{0}".
	/// </summary>
	public string GetUIPrefabNameSpecialOffers()
	{
		return GetUIPrefabName();
	}

	public virtual string GetUIText()
	{
		return _amount.ToString();
	}

	public virtual Sprite GetIcon()
	{
		return null;
	}

	/// <summary>
	/// Builds the reward for a server or catalogue reward id. Ids with no reward kind (stars,
	/// single lives, suits) throw, like an unknown id.
	/// </summary>
	public static BaseReward CreateRewardByType(RewardType type, int amount)
	{
		switch (type)
		{
			case RewardType.Coins: return new CoinsReward(amount);
			case RewardType.BoosterBombLine: return new BoosterReward(BoosterType.Bomb_line, amount);
			case RewardType.BoosterBombCross: return new BoosterReward(BoosterType.Bomb_Cross, amount);
			case RewardType.BoosterTornado: return new BoosterReward(BoosterType.Tornado, amount);
			case RewardType.BoosterLasso: return new BoosterReward(BoosterType.Lasso, amount);
			case RewardType.BoosterMowingMachine: return new BoosterReward(BoosterType.MowingMachine, amount);
			case RewardType.BoosterBull: return new BoosterReward(BoosterType.Bull, amount);
			case RewardType.BoosterMole: return new BoosterReward(BoosterType.Mole, amount);
			case RewardType.BoosterMill: return new BoosterReward(BoosterType.Mill, amount);
			case RewardType.LivesRefill: return new LivesRefillReward(amount);
			case RewardType.UnlimitedLives: return new UnlimitedLivesReward(amount);
			default: throw new ArgumentException("No reward for type " + type);
		}
	}
}
