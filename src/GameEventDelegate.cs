/// <summary>
/// Handler of a game event that carries its arguments object.
/// </summary>
public delegate void GameEventDelegate<T>(T args);
