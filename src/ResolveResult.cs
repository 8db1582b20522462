/// <summary>
/// Save conflict choices: keep local saves (0) or get server saves (1).
/// </summary>
public enum ResolveResult
{
    KeepLocalSaves = 0,
    GetServerSaves,
}
