/*
 * Three leaderboard option enums, each numbered from one rather than zero.
 */
namespace GooglePlayGames.BasicApi
{
	public enum LeaderboardCollection
	{
		Public = 1,
		Social
	}

	public enum LeaderboardStart
	{
		TopScores = 1,
		PlayerCentered
	}

	public enum LeaderboardTimeSpan
	{
		Daily = 1,
		Weekly,
		AllTime
	}
}
