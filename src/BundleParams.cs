/// <summary>
/// Bundle file description; bundleURL just returns fileName.
/// </summary>
public struct BundleParams
{
    public string name;

    public string fileName;
    public string bundleURL => fileName;

    public int version;
    public uint crc;
    public int fullVersion;
    public int filesize;
}
