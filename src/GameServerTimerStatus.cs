/// <summary>
/// Reliable once the server has told its time; before that the value is not to be trusted.
/// </summary>
public enum GameServerTimerStatus
{
    NotReliable,
    Reliable,
}
