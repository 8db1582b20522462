/// <summary>
/// Ids of the game's leaderboards in the platform game services.
/// </summary>
public static class ConstantsSocial
{
    public const string LEADERBOARD_LEVELS_ID_ANDROID = "leaderboard_levels";
    public const string LEADERBOARD_LEVELS_ID_IOS = "leaderboard_levels";
}
