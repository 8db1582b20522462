using UnityEngine;

/// <summary>
/// Keeps the last server timestamp and the moment it arrived, so the current server time is that
/// timestamp plus the real time passed since.
/// </summary>
public class GameServerTimer
{
    private float _receivedAt;

    public int ServerTS { get; private set; }

    public bool IsReliable { get; private set; }

    public void UpdateServerTS(long ts)
    {
        ServerTS = (int) ts;
        _receivedAt = Time.realtimeSinceStartup;
        // A zero timestamp means the server told nothing.
        IsReliable = ts > 0;
    }

    public GameServerTimerResult GetCurrentServerTS()
    {
        if (!IsReliable)
        {
            return new GameServerTimerResult { status = GameServerTimerStatus.NotReliable, value = DateTimeUtils.GetCurrentTime() };
        }
        return new GameServerTimerResult
        {
            status = GameServerTimerStatus.Reliable,
            value = ServerTS + (int) (Time.realtimeSinceStartup - _receivedAt)
        };
    }
}
