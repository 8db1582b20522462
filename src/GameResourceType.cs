/// <summary>
/// Kind of a saved GameResource, stored as an int. No code names a kind yet, so the values are the
/// saved numbers themselves.
/// </summary>
public enum GameResourceType
{
}
