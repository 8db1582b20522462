/*
 * MessagePack content handler: request bodies are serialized to a byte array without type
 * information, and replies are decoded the same way. The WWW overload delegates to the byte
 * overload, and response strings are a fixed placeholder because the payload is binary.
 */
using System.IO;
using GameDevWare.Serialization;
using UnityEngine;

public class MsgPackContentType : IGameServerContentType
{
    public string GetContentTypeHeader()
    {
        return "application/msgpack";
    }

    public byte[] GetBytes<T>(T postData)
    {
        var ms = new MemoryStream();
        MsgPack.Serialize(postData, ms, SerializationOptions.SuppressTypeInformation);
        var bytes = ms.ToArray();
        // In debug mode the raw request bytes are logged as Base64 so they can be read as text.
        if (ResourceManager.GetGeneralSettings().DebugMode) Debug.Log("REQUEST BASE64 = "+System.Convert.ToBase64String(bytes));
        return bytes;
    }

    public string GetResponseString(WWW www)
    {
        return "BINARY";
    }
    
    public string GetResponseString(byte[] bytes)
    {
        return "BINARY";
    }

    public T GetResponse<T>(WWW www)
    {
        return GetResponse<T>(www.bytes);
    }
    
    public T GetResponse<T>(byte[] bytes)
    {
        if (ResourceManager.GetGeneralSettings().DebugMode) Debug.Log("RESPONSE BASE64 = "+System.Convert.ToBase64String(bytes));
        var ms = new MemoryStream(bytes);
        return MsgPack.Deserialize<T>(ms, SerializationOptions.SuppressTypeInformation);
    }
}
