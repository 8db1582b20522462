// Stands in for the iOS keychain plug-in's KeyChainBinding: the keychain entry is kept in memory for the
// run. GetKeyChainData gives an empty error text and the stored data when there is an entry, and null
// for both when there is none.
public static class KeyChainBinding
{
    static string stored;

    public static void GetKeyChainData(out string error, out string data)
    {
        data = stored;
        error = stored == null ? null : string.Empty;
    }

    public static void SetKeyChainData(string key, string data) { stored = data; }

    public static void DeleteKeyChainData() { stored = null; }
}
