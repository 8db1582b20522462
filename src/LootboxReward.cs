/*
 * Reward that adds its amount of lootboxes of its type to GameController when received, with an
 * empty UI prefab name.
 */
using Lootbox;

public class LootboxReward : BaseReward
{
	public LootboxReward(int amount, LootboxType type) : base(amount)
	{
		LootboxType = type;
	}

	public LootboxType LootboxType { get; private set; }

	public override string GetUIPrefabName()
	{
		return string.Empty;
	}

	public override void ReceiveReward()
	{
		MonoSingleton<GameController>.Instance.AddLootbox(GetAmount(), LootboxType);
	}
}
