/*
 * Kinds of cutscene condition, with None at zero and the others numbered one through four.
 */
namespace Assets.Scripts.Cutscene
{
    public enum ConditionType
    {
        None = 0,
        TimeOfDay = 1,
        AbsenceTime = 2,
        WinningStreak = 3,
        LosingStreak = 4,
    }
}
