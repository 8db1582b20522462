/// <summary>
/// Timed buffs: coin multipliers for main levels, tournaments and the piggy bank, and extra moves
/// or boosters at level start. None stands for no buff.
/// </summary>
public enum BuffType
{
    None,
    MainLevels,
    Tournaments,
    PiggyBank,
    AdditionalSteps,
    AdditionalBoosters
}
