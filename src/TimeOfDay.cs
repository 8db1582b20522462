/// <summary>
/// Four times of day, with Day at zero and Evening at three.
/// </summary>
public enum TimeOfDay
{
    Day,
    Night,
    Morning,
    Evening,
}
