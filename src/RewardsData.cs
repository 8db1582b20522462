using System.Collections.Generic;

/// <summary>
/// What a won level gives, passed from the level logic to the task logics for the level complete
/// window: the level rewards, the level number, the two bonus counts and whether it was timed.
/// </summary>
public class RewardsData
{
	public List<Match3Level.LevelReward> rewards;
	public int levelNum;
	public int bonus1Count;
	public int bonus2Count;
	public bool timerSession;
}
