using Newtonsoft.Json;

/// <summary>
/// JSON of the server requests and answers (Newtonsoft.Json, which honours the DataContract names of
/// the request and response models).
/// </summary>
public static class SerializationUtils
{
    /// <summary>
    /// A string is sent as it is; anything else as its JSON.
    /// </summary>
    public static string SerializeIfNotString<T>(T value)
    {
        string text = value as string;
        return text ?? JsonConvert.SerializeObject(value);
    }

    public static T Deserialize<T>(string json)
    {
        return JsonConvert.DeserializeObject<T>(json);
    }
}
