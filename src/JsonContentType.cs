/*
 * Encodes request bodies and decodes replies as UTF-8 JSON through SerializationUtils for the
 * generic requests. A null body is sent as "{}", and the null Content-Type makes the caller send
 * application/json.
 */
using System.Text;
using UnityEngine;

public class JsonContentType : IGameServerContentType
{
    public string GetContentTypeHeader()
    {
        return null;
    }

    public byte[] GetBytes<T>(T postData)
    {
        return Encoding.UTF8.GetBytes(postData == null ? "{}" : SerializationUtils.SerializeIfNotString<T>(postData));
    }

    public string GetResponseString(WWW www)
    {
        return Encoding.UTF8.GetString(www.bytes, 0, www.bytes.Length);
    }
    
    public string GetResponseString(byte[] bytes)
    {
        return Encoding.UTF8.GetString(bytes, 0, bytes.Length);
    }

    public T GetResponse<T>(WWW www)
    {
        return SerializationUtils.Deserialize<T>(GetResponseString(www));
    }
    
    public T GetResponse<T>(byte[] bytes)
    {
        return SerializationUtils.Deserialize<T>(GetResponseString(bytes));
    }
}
