/// <summary>
/// Ok: the server answered without an "error" status; GameError: it answered "error";
/// WWWError: the request itself failed; ServerError: a status the client set for a failure.
/// </summary>
public enum GameServerResponseStatus
{
    Ok,
    GameError,
    WWWError,
    ServerError,
}
