/*
 * Sends HTTP requests to the game server from coroutines on a singleton component and hands each
 * reply, as a status plus payload, to the request's callback. Every URL is the base URL, then the
 * API prefix, then the request path. The public Post, Get and PostMsgPack methods all start the
 * UnityWebRequest coroutines. The non-generic path writes JSON text itself and reads SimpleJSON
 * nodes, while the generic path lets an IGameServerContentType encode the body and decode a typed
 * ResponseData. A second set of coroutines does the same work with the older WWW class, and in
 * every coroutine a null callback skips response processing entirely.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using SimpleJSON;
using UnityEngine;
using UnityEngine.Networking;


public class GameServerAPI : MonoSingleton<GameServerAPI>
{

    /// <summary>
    /// One instance of each content handler is reused by every generic request: Post&lt;TReq,
    /// TResp&gt; passes the JSON one and PostMsgPack the MessagePack one.
    /// </summary>
    private readonly JsonContentType _jsonContentType = new JsonContentType();
    private readonly MsgPackContentType _msgPackContentType = new MsgPackContentType();


    /// <summary>
    /// Returns at once, and the result arrives later through gsRequest.callback. With a null
    /// authAccount no Authorization header is sent.
    /// </summary>
    public void Post(GameServerPostRequest gsRequest, GameServerAccount authAccount = null, GameServerAuthType authType = GameServerAuthType.Session)
    {
        StartCoroutine(PostCoroutine_UWR(gsRequest, authAccount, authType));
    }
    
    public void Get(GameServerGetRequest gsRequest)
    {
        StartCoroutine(GetCoroutine_UWR(gsRequest));
    }

    /// <summary>
    /// Typed variant: the JSON content handler serializes postData, and the reply is deserialized
    /// into a typed ResponseData before the callback gets it.
    /// </summary>
    public void Post<TReq, TResp>(GameServerPostRequest<TReq, TResp> gsRequest, IGameServerCredentials credentials = null, GameServerAuthType authType = GameServerAuthType.Session)
    {
        StartCoroutine(PostCoroutine_UWR(gsRequest, credentials, _jsonContentType, authType));
    }

    /// <summary>
    /// Sends the body as MessagePack with an application/msgpack Content-Type, and decodes the
    /// reply with MessagePack as well.
    /// </summary>
    public void PostMsgPack<TReq, TResp>(GameServerPostRequest<TReq, TResp> gsRequest, IGameServerCredentials credentials = null, GameServerAuthType authType = GameServerAuthType.Session)
    {
        StartCoroutine(PostCoroutine_UWR(gsRequest, credentials, _msgPackContentType, authType));
    }
    
    
    
    
    
    
    /// <summary>
    /// ProcessResponse runs inside the using block, so the downloaded buffer is read before the
    /// request is disposed.
    /// </summary>
    IEnumerator GetCoroutine_UWR(GameServerGetRequest gsRequest)
    {
        // The parts are joined with no separator, so any slash must already be present in one of
        // them.
        string url = ConstantsNetwork.GetBaseURL() + ConstantsNetwork.GetApiReq() + gsRequest.path;
        if (ResourceManager.GetGeneralSettings().DebugApiRequests)
            Debug.Log("UWR_GET: url: " + url);

        using (UnityWebRequest www = UnityWebRequest.Get(url))
        {
            yield return www.SendWebRequest();

            if (gsRequest.callback != null)
            {
                ProcessResponse(gsRequest, www);
            }
        }
    }
    
    IEnumerator PostCoroutine_UWR(GameServerPostRequest gsRequest, GameServerAccount authAccount, GameServerAuthType authType = GameServerAuthType.Session)
    {
        string url = ConstantsNetwork.GetBaseURL() + ConstantsNetwork.GetApiReq() + gsRequest.path;

        // A null postData becomes the bytes of "{}", but the body is attached and signed only when
        // postData is non-null, so such a request goes out with no upload handler.
        var body = Encoding.UTF8.GetBytes(gsRequest.postData == null ? "{}" : gsRequest.postData.ToString());
        if (ResourceManager.GetGeneralSettings().DebugApiRequests)
            Debug.Log("UWR_POST: url: " + url + " body: " + gsRequest.postData);

        using (var www = new UnityWebRequest(url, "POST"))
        {
            if (gsRequest.postData != null)
            {
                www.uploadHandler = new UploadHandlerRaw(body);   
            }
            
            // The (url, method) constructor creates no download handler, and ProcessResponse needs
            // this one to read the reply bytes.
            www.downloadHandler = new DownloadHandlerBuffer();
            if (authAccount != null)
            {
                www.SetRequestHeader("Authorization", authAccount.GetAuthorizationString(authType));    
            }
            if (gsRequest.postData != null)
            {
                // The signature is an HMAC over exactly the bytes handed to the upload handler,
                // keyed with the server key, so the body must not change after this point or it no
                // longer matches.
                www.SetRequestHeader("X-Signature", EncryptStringSample.StringCipher.ComputeHmac(body, ConstantsNetwork.GetServerKeyBytes()));    
            }
            
            // Always JSON here, because the body is the JSON text of postData.
            www.SetRequestHeader("Content-Type", "application/json");

            yield return www.SendWebRequest();

            if (gsRequest.callback != null)
            {
                ProcessResponse(gsRequest, www);
            }
        }
    }

    IEnumerator PostCoroutine_UWR<TReq, TResp>(GameServerPostRequest<TReq, TResp> gsRequest, IGameServerCredentials credentials, IGameServerContentType contentType, GameServerAuthType authType = GameServerAuthType.Session)
    {
        string url = ConstantsNetwork.GetBaseURL() + ConstantsNetwork.GetApiReq() + gsRequest.path;

        // The handler picks the encoding: the JSON handler turns a null postData into "{}", while
        // the MessagePack handler passes it to the serializer as it is.
        var body = contentType.GetBytes(gsRequest.postData);
        if (ResourceManager.GetGeneralSettings().DebugApiRequests)
            Debug.Log("POST: url: " + url + " body: " + gsRequest.postData);

        using (var www = new UnityWebRequest(url, "POST"))
        {
            if (gsRequest.postData != null)
            {
                www.uploadHandler = new UploadHandlerRaw(body);
            }
            
            www.downloadHandler = new DownloadHandlerBuffer();
            if (credentials != null)
            {
                www.SetRequestHeader("Authorization", credentials.GetAuthorizationString(authType));
            }
            if (gsRequest.postData != null)
            {
                www.SetRequestHeader("X-Signature", EncryptStringSample.StringCipher.ComputeHmac(body, ConstantsNetwork.GetServerKeyBytes()));    
            }
            // Both JSON handlers return null, so they fall back to application/json; only a
            // handler with its own header replaces it.
            if (contentType.GetContentTypeHeader() != null)
            {
                www.SetRequestHeader("Content-Type", contentType.GetContentTypeHeader());    
            }
            else
            {
                www.SetRequestHeader("Content-Type", "application/json");
            }

            yield return www.SendWebRequest();

            if (gsRequest.callback != null)
            {
                ProcessResponse(gsRequest, www, contentType);
            }
        }
    }
    
    /// <summary>
    /// Builds one response and calls the callback once: WWWError on a transport or HTTP failure,
    /// GameError when the JSON status is "error", and Ok otherwise. Callers only invoke this when
    /// the callback is non-null.
    /// </summary>
    private void ProcessResponse(GameServerRequest gsRequest, UnityWebRequest www)
    {
        GameServerResponse gsResp = new GameServerResponse();
        gsResp.dataType = gsRequest.responseDataType;

        // isHttpError is set for status codes of 400 and above, so the body of such a reply is
        // never parsed.
        if (www.isNetworkError || www.isHttpError)
        {
            Debug.LogError("Path: " + gsRequest.path + " UWR Error:" + www.error);
            gsResp.status = GameServerResponseStatus.WWWError;
            gsRequest.callback(gsResp);
            return;
        }

        var responseBytes = www.downloadHandler.data;
        gsResp.responseString = Encoding.UTF8.GetString(responseBytes, 0, responseBytes.Length);
        
        var respJSON = JSONNode.Parse(gsResp.responseString);
        
        if (ResourceManager.GetGeneralSettings().DebugApiRequests)
            Debug.Log("Response: url: "+www.url+" resp: "+ gsResp.responseString);

            
        // A reply whose status is anything other than "error" is treated as Ok.
        var status = (string) respJSON["status"];
        
        if ("error".Equals(status))
        {
            Debug.LogError(gsResp.responseString);
            gsResp.status = GameServerResponseStatus.GameError;
            gsResp.gameErrorMessage = (string) respJSON["message"];
            gsResp.errorCode = respJSON["code"].AsInt;
        }
        else
        {
            gsResp.status = GameServerResponseStatus.Ok;
            // The as-casts leave data or arrayData null when the data field has another shape. For
            // any other responseDataType no payload is stored, only responseString.
            switch (gsRequest.responseDataType)
            {
                case GameServerResponseDataType.JSONClass:
                    gsResp.data = respJSON["data"] as JSONClass;
                    break;
                case GameServerResponseDataType.JSONArray:
                    gsResp.arrayData = respJSON["data"] as JSONArray;
                    break;                
            }
        }

        gsRequest.callback(gsResp);
    }
    
    /// <summary>
    /// Status is read from the deserialized ResponseData&lt;T&gt; instead of a JSON node, and no
    /// message or code is copied onto the response object.
    /// </summary>
    private void ProcessResponse<T>(GameServerRequest<T> gsRequest, UnityWebRequest www, IGameServerContentType contentType)
    {
        var gsResp = new GameServerResponse<T>();

        if (www.isNetworkError || www.isHttpError)
        {
            Debug.LogError("Path: " + gsRequest.path + " UWR Error:" + www.error);
            gsResp.status = GameServerResponseStatus.WWWError;
            gsRequest.callback(gsResp);
            return;
        }

        var responseBytes = www.downloadHandler.data;
        // For MessagePack this is a fixed placeholder, not the decoded body, so both the debug log
        // and the error log show that placeholder.
        gsResp.responseString = contentType.GetResponseString(responseBytes);

        if (ResourceManager.GetGeneralSettings().DebugApiRequests)
            Debug.Log("Response: url: "+www.url+" resp: "+ gsResp.responseString);
        
        gsResp.responseData = contentType.GetResponse<ResponseData<T>>(responseBytes);

        if ("error".Equals(gsResp.responseData.status))
        {
            Debug.LogError(gsResp.responseString);
            gsResp.status = GameServerResponseStatus.GameError;
        }
        else
        {
            gsResp.status = GameServerResponseStatus.Ok;
        }

        gsRequest.callback(gsResp);
    }

        
    
        
    #region unity www
    /// <summary>
    /// Polls once per frame until the WWW request finishes or reports an error, then processes the
    /// reply.
    /// </summary>
    IEnumerator GetCoroutine(GameServerGetRequest gsRequest)
    {
        string url = ConstantsNetwork.GetBaseURL() + ConstantsNetwork.GetApiReq() + gsRequest.path;
        if (ResourceManager.GetGeneralSettings().DebugApiRequests)
            Debug.Log("GET: url: " + url);
        
        WWW www = new WWW(url);
        
        while (!www.isDone && string.IsNullOrEmpty(www.error))
        {
            yield return null;
        }

        if (gsRequest.callback != null)
        {
            ProcessResponse(gsRequest, www);
        }
    }
    
    IEnumerator PostCoroutine(GameServerPostRequest gsRequest, GameServerAccount authAccount, GameServerAuthType authType = GameServerAuthType.Session)
    {
        string url = ConstantsNetwork.GetBaseURL() + ConstantsNetwork.GetApiReq() + gsRequest.path;
        
        var body = Encoding.UTF8.GetBytes(gsRequest.postData == null ? "{}" : gsRequest.postData.ToString());

        // WWW takes headers as a dictionary. Add throws on a repeated key, but each key is added
        // at most once here.
        Dictionary<string, string> headers = new Dictionary<string, string>();
        if (authAccount != null)
        {
            headers.Add("Authorization", authAccount.GetAuthorizationString(authType));
        }
        
        if (gsRequest.postData != null)
        {
            headers.Add("X-Signature", EncryptStringSample.StringCipher.ComputeHmac(body, ConstantsNetwork.GetServerKeyBytes()));    
        }
        
        if (ResourceManager.GetGeneralSettings().DebugApiRequests)
            Debug.Log("POST: url: " + url + " body: " + gsRequest.postData);

        // Supplying body bytes makes WWW send a POST. This variant adds no Content-Type header.
        WWW www = new WWW(url, body, headers);

        while (!www.isDone && string.IsNullOrEmpty(www.error))
        {
            yield return null;
        }

        if (gsRequest.callback != null)
        {
            ProcessResponse(gsRequest, www);
        }
    }
    
    IEnumerator PostCoroutine<TReq, TResp>(GameServerPostRequest<TReq, TResp> gsRequest, IGameServerCredentials credentials, IGameServerContentType contentType, GameServerAuthType authType = GameServerAuthType.Session)
    {
        string url = ConstantsNetwork.GetBaseURL() + ConstantsNetwork.GetApiReq() + gsRequest.path;

        var body = contentType.GetBytes(gsRequest.postData);

        Dictionary<string, string> headers = new Dictionary<string, string>();
        if (credentials != null)
        {
            headers.Add("Authorization", credentials.GetAuthorizationString(authType));
        }
        if (gsRequest.postData != null)
        {
            headers.Add("X-Signature", EncryptStringSample.StringCipher.ComputeHmac(body, ConstantsNetwork.GetServerKeyBytes()));    
        }
        if (contentType.GetContentTypeHeader() != null)
        {
            headers.Add("Content-Type", contentType.GetContentTypeHeader());    
        }

        if (ResourceManager.GetGeneralSettings().DebugApiRequests)
        {
            // The log works on a copy with Authorization removed, so credentials stay out of the
            // log. SerializeSimpleForm form-encodes the remaining headers only for display.
            var logHeaders = new Dictionary<string, string>(headers);
            logHeaders.Remove("Authorization");
            var bodyBytes = UnityWebRequest.SerializeSimpleForm(logHeaders);
            var headersInfo = System.Text.Encoding.UTF8.GetString(bodyBytes, 0, bodyBytes.Length);
            
            Debug.Log("POST: url: " + url + " head: " + headersInfo + " body: " + gsRequest.postData);
        }

        WWW www = new WWW(url, body, headers);

        while (!www.isDone && string.IsNullOrEmpty(www.error))
        {
            yield return null;
        }

        if (gsRequest.callback != null)
        {
            ProcessResponse(gsRequest, www, contentType);
        }
    }
    
    private void ProcessResponse(GameServerRequest gsRequest, WWW www, bool timeOutError = false)
    {
        GameServerResponse gsResp = new GameServerResponse();
        gsResp.dataType = gsRequest.responseDataType;

        if (!string.IsNullOrEmpty(www.error) || timeOutError)
        {
            Debug.LogError("Path: " + gsRequest.path + " WWW Error:" + www.error + " timeOutError:" + timeOutError);
            gsResp.status = GameServerResponseStatus.WWWError;
            gsRequest.callback(gsResp);
            return;
        }

        gsResp.responseString = Encoding.UTF8.GetString(www.bytes, 0, www.bytes.Length);
        
        var respJSON = JSONNode.Parse(gsResp.responseString);
        
        if (ResourceManager.GetGeneralSettings().DebugApiRequests)
            Debug.Log("Response: url: "+www.url+" resp: "+ gsResp.responseString);

            
        var status = (string) respJSON["status"];
        
        if ("error".Equals(status))
        {
            Debug.LogError(gsResp.responseString);
            gsResp.status = GameServerResponseStatus.GameError;
            gsResp.gameErrorMessage = (string) respJSON["message"];
            gsResp.errorCode = respJSON["code"].AsInt;
        }
        else
        {
            gsResp.status = GameServerResponseStatus.Ok;
            switch (gsRequest.responseDataType)
            {
                case GameServerResponseDataType.JSONClass:
                    gsResp.data = respJSON["data"] as JSONClass;
                    break;
                case GameServerResponseDataType.JSONArray:
                    gsResp.arrayData = respJSON["data"] as JSONArray;
                    break;                
            }
        }

        gsRequest.callback(gsResp);
    }
    
    /// <summary>
    /// Reads through the content handler's WWW overloads: the JSON handlers decode the bytes or
    /// text, and MessagePack decodes the raw bytes.
    /// </summary>
    private void ProcessResponse<T>(GameServerRequest<T> gsRequest, WWW www, IGameServerContentType contentType, bool timeOutError = false)
    {
        var gsResp = new GameServerResponse<T>();

        if (!string.IsNullOrEmpty(www.error) || timeOutError)
        {
            Debug.LogError("Path: " + gsRequest.path + " WWW Error:" + www.error + " timeOutError:" + timeOutError);
            gsResp.status = GameServerResponseStatus.WWWError;
            gsRequest.callback(gsResp);
            return;
        }

        gsResp.responseString = contentType.GetResponseString(www);

        if (ResourceManager.GetGeneralSettings().DebugApiRequests)
            Debug.Log("Response: url: "+www.url+" resp: "+ gsResp.responseString);
        
        gsResp.responseData = contentType.GetResponse<ResponseData<T>>(www);

        if ("error".Equals(gsResp.responseData.status))
        {
            Debug.LogError(gsResp.responseString);
            gsResp.status = GameServerResponseStatus.GameError;
        }
        else
        {
            gsResp.status = GameServerResponseStatus.Ok;
        }

        gsRequest.callback(gsResp);
    }
    #endregion
}
