/// <summary>
/// Which form the "data" member of a GameServerAPI reply is read in.
/// </summary>
public enum GameServerResponseDataType
{
    JSONClass,
    JSONArray,
}
