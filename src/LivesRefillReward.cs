/*
 * Reward that refills hearts when received; its amount goes to the base but is not read here.
 */
using Gifts;

public class LivesRefillReward : BaseReward
{
	public LivesRefillReward(int amount) : base(amount)
	{ }

	public override void ReceiveReward()
	{
		MonoSingleton<GameController>.Instance.RefillHearts();
	}

	public override string GetUIPrefabName()
	{
		return "lives_refill";
	}
}
