/// <summary>
/// Reward kinds: numbering skips 7, because Lives is set to 8 right after OneLiveRefill at 6.
/// </summary>
public enum RewardType
{
	Coins = 0,
	BoosterBombLine,
	BoosterBombCross,
	BoosterTornado,
	BoosterLasso,
	LivesRefill,
	OneLiveRefill,
	Lives = 8,
	Stars,
	RandomCoins,
	BoosterMowingMachine,
	BoosterBull,
	BoosterMole,
	BoosterMill,
	UnlimitedLives,
	ChickoNewYearSuit,
	KatieNewYearSuit,
}
