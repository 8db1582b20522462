/// <summary>
/// The server time in seconds (value) and whether it came from the server (status).
/// </summary>
public struct GameServerTimerResult
{
    public GameServerTimerStatus status;
    public int value;
}
