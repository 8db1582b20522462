/// <summary>
/// Called with the parsed reply of an untyped GameServerAPI request.
/// </summary>
public delegate void GameServerCallback(GameServerResponse response);
