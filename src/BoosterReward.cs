/*
 * A reward of some count of one booster kind: receiving it adds the count to GameController's
 * stock, and its prefab and icon come from the booster kind.
 */
using UnityEngine;

public class BoosterReward : BaseReward
{
	public BoosterReward(BoosterType type, int amount, CurrencySource? source = null) : base(amount)
	{
		BoosterType = type;
		Source = source;
	}

	public BoosterType BoosterType { get; private set; }

	public override void ReceiveReward()
	{
		// With no source set, the booster is booked under CurrencySource.None.
		MonoSingleton<GameController>.Instance.AddBooster(BoosterType, _amount, Source ?? CurrencySource.None);
	}

	/// <summary>
	/// Named after the booster, like the booster mail reward's prefab.
	/// </summary>
	public override string GetUIPrefabName()
	{
		return BoosterType.ToString();
	}

	public override Sprite GetIcon()
	{
		Sprite icon;
		return GameIconsSettings.Asset.BoosterIcons.TryGetValue(BoosterType, out icon) ? icon : null;
	}
}
