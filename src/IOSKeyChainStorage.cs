/*
 * Keeps all values as one JSON object in a single keychain item under a fixed key. The object is
 * loaded lazily on first access and cached, and writes update the cache and then save the whole
 * object.
 */
using SimpleJSON;

public class IOSKeyChainStorage
{
    private const string FY_APP_KEY = "fyappkey";
        
    private JSONClass _cachedData;
        
    public string GetData(string key)
    {
        if (_cachedData == null)
        {
            _cachedData = GetAllData();
        }

        return _cachedData[key];
    }
        
    public void SetData(string key, string data)
    {
        if (_cachedData == null)
        {
            _cachedData = GetAllData();
        }

        // The keychain is rewritten only when the value actually changes.
        if (!data.Equals(_cachedData[key]))
        {
            _cachedData[key] = data;

            SaveAllData();
        }
    }

    public void RemoveAllData()
    {
        // Dropping the cache makes the next access reload from the now-emptied keychain.
        _cachedData = null;
        KeyChainBinding.DeleteKeyChainData();
    }

    private JSONClass GetAllData()
    {
        var ret = new JSONClass();
        string error;
        string data;
        KeyChainBinding.GetKeyChainData(out error, out data);

        // On a read error or a parse failure an empty object is returned, so the next SetData
        // saves only the keys set after that.
        if (string.IsNullOrEmpty(error))
        {
            try
            {
                var jsonObject = JSONNode.Parse(data);
                ret = jsonObject.AsObject;
            }
            catch (System.Exception e)
            {
                UnityEngine.Debug.LogError("Cant parse keychain json! " + e.Message);
            }
        }

        return ret;
    }

    private void SaveAllData()
    {
        KeyChainBinding.SetKeyChainData(FY_APP_KEY, _cachedData.ToString());
    }
}
