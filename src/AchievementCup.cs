/// <summary>
/// The cup an achievement shows when it is unlocked.
/// </summary>
public enum AchievementCup
{
    Bronze,
    Silver,
    Gold
}
