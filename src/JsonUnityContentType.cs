/*
 * JSON content handler built on Unity's JsonUtility. A string body is sent as its own text, null
 * as "{}", and anything else through ToJson. Replies are parsed with FromJson, and the null
 * Content-Type leaves the caller's application/json default.
 */
using System.Text;
using UnityEngine;

public class JsonUnityContentType : IGameServerContentType
{
    public string GetContentTypeHeader()
    {
        return null;
    }

    public byte[] GetBytes<T>(T postData)
    {
        if (postData is string)
        {
            return Encoding.UTF8.GetBytes(postData.ToString());    
        }
        
        return Encoding.UTF8.GetBytes(postData == null ? "{}" : JsonUtility.ToJson(postData));
    }

    public string GetResponseString(WWW www)
    {
        return www.text;
    }

    public T GetResponse<T>(WWW www)
    {
        return JsonUtility.FromJson<T>(www.text);
    }
    
    public string GetResponseString(byte[] bytes)
    {
        return Encoding.UTF8.GetString(bytes, 0, bytes.Length);
    }

    public T GetResponse<T>(byte[] bytes)
    {
        return JsonUtility.FromJson<T>(GetResponseString(bytes));
    }
}
