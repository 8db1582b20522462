/// <summary>
/// State of one day of the daily bonus: already taken, today's, or still to come.
/// </summary>
public enum DailyBonusDayState
{
	Completed,
	Actual,
	Next
}
