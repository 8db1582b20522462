/*
 * Checks connectivity by running coroutines on a singleton MonoBehaviour and reporting a bool
 * through a callback. The static form calls the server versions API and polls each frame until the
 * reply sets a nullable flag or the deadline passes. The URL form sends a GET and succeeds only if
 * the request finishes without error before the deadline. Timeouts are in seconds of Time.time.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

public class NetworkUtilities : MonoSingleton<NetworkUtilities>
{
    #region MonoBehaviour Methods
    #endregion

    #region Public Methods
    public static void CheckInternetConnection(Action<bool> callback, int timeout=5)
    {
        var instance = MonoSingleton<NetworkUtilities>.CreateInstance();
        instance.CheckInternetServerConnection(timeout, callback);
    }
     
    public void CheckInternetConnection(string url, int timeout, Action<bool> callback)
    {
        StartCoroutine(CheckInternetConnectionCoroutine(url, timeout, callback));
    }

    private void CheckInternetServerConnection(int timeout, Action<bool> callback)
    {
        StartCoroutine(CheckInternetServerConnectionCoroutine(timeout, callback));
    }

    #endregion

    #region Private Methods
    private IEnumerator CheckInternetServerConnectionCoroutine(int timeout, Action<bool> callback)
    {
        // Time.time is scaled game time, so the deadline does not draw nearer while timeScale is
        // 0; for example, timeout 5 at Time.time 12 gives a deadline of 17.
        float time = Time.time + timeout;

        // Null means no reply yet, as distinct from false, which means the server replied with an
        // error.
        bool? connectExist = null;

        ServerAPI.Versions(ConstantsNetwork.GetPlatform(),
                           (error, versions) =>
                           {
                               connectExist = (error == null);
                               if(error != null)
                               {
                                   DebugHelper.LogError($"CheckInternetServerConnectionCoroutine error Code: {error.Code}; error Message: {error.Message} Message", DebugLogType.Important);
                               }
                           });

        while(!connectExist.HasValue && Time.time < time)
        {
            yield return null;
        }
        
        if(!connectExist.HasValue)
        {
            DebugHelper.LogError($"CheckInternetServerConnectionCoroutine timeout exceeded! timeout: {timeout};", DebugLogType.Important);
        }

        // A timeout reports false. A reply that arrives after the callback has run only sets the
        // local flag and is not reported.
        callback(connectExist.HasValue && connectExist.Value);
    }

    private IEnumerator CheckInternetConnectionCoroutine(string url, int timeout, Action<bool> callback)
    {
        using(var www = UnityWebRequest.Get(url))
        {
            var timeoutTime = Time.time + timeout;
            www.SendWebRequest();
            while(!www.isDone && Time.time < timeoutTime)
            {
                yield return null;
            }
            // If the loop ended on the deadline, isDone is false and the result is false, whatever
            // the request later returns.
            callback(www.isDone && string.IsNullOrEmpty(www.error));
        }
    }

    /// <summary>
    /// Unlike the GET check above, only isNetworkError counts as failure here, so an HTTP error
    /// status still yields true; the loop also leaves early on a network error.
    /// </summary>
    private IEnumerator CheckInternetConnectionCoroutine_UWR(string url, int timeout, Action<bool> callback)
    {
        bool res = false;

        using (UnityWebRequest www = new UnityWebRequest(url, "GET"))
        {
            www.downloadHandler = new DownloadHandlerBuffer();
            var startTime = Time.time;
            var endTime = Time.time + timeout;

            www.SendWebRequest();
            while(!www.isDone && !www.isNetworkError)
            {
                if(Time.time >= endTime)
                {
                    break;
                }
                yield return null;
            }

            res = www.isDone && !www.isNetworkError;
        }
        callback(res);
    }

    #endregion
}
