/// <summary>
/// Called with the parsed reply of a typed GameServerAPI request.
/// </summary>
public delegate void GameServerDataCallback<T>(GameServerResponse<T> response);
