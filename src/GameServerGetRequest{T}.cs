/// <summary>
/// A typed GET request that inherits a path and a typed callback and adds nothing.
/// </summary>
public class GameServerGetRequest<T> : GameServerRequest<T>
{
}
