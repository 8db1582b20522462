/*
 * Sends analytics events as JSON POST requests through Unity's WWW, and keeps events in
 * PlayerPrefs while no access token exists. Init creates the single instance and stores the static
 * settings; Login then sends CreateAccount, stores the returned user id and token, and replays the
 * cache. TrackEvent either posts an event at once or caches it, and Request adds the token, user
 * id and game_id query parameter to every call except CreateAccount.
 */
using SimpleJSON;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;


public class AnalyticsWeb : MonoBehaviour
{
    private const string URL = "";

    /// <summary>
    /// Set only by a successful Login; while it is empty, IsLogin is false and events go to the
    /// cache.
    /// </summary>
    private string _internalToken;

    /// <summary>
    /// Written once by the first Init and sent with every request, shared by the single instance.
    /// </summary>
    private static AnalyticsEnums.SNTypeEnum _snType;
    private static AnalyticsEnums.ClientType _clientType;
    private static int _clientVersion;
    private static int _gameId;


    /// <summary>
    /// Cached events are stored under this prefix plus an index, such as AnalyticsCache0; the next
    /// key holds how many are stored, which is also the next free index.
    /// </summary>
    private const string EVENTS_CACHE_KEY = "AnalyticsCache";
    private const string LAST_EVENT_IN_CACHE_KEY = "EventsInCache";

    private static AnalyticsWeb _instance;

    private long _sessionId = -1L;
    /// <summary>
    /// Stays -1 until Login succeeds; sent as userId with each request except CreateAccount.
    /// </summary>
    private int _userId = -1;


    public bool IsLogin
    {
        get
        {
            if (string.IsNullOrEmpty(_internalToken))
            {
                return false;
            }
            return true;
        }
    }

  
    /// <summary>
    /// Later calls return the existing instance and ignore their arguments; the created GameObject
    /// survives scene loads.
    /// </summary>
    public static AnalyticsWeb Init(AnalyticsEnums.SNTypeEnum snType, AnalyticsEnums.ClientType clientType, int clientVersion, int gameId)
    {
        if(_instance != null)
        {
            return _instance;
        }

        _gameId = gameId;
        _clientVersion = clientVersion;
        _snType = snType;
        _clientType = clientType;

        var go = new GameObject("WebAnalitics");
        var comp = go.AddComponent<AnalyticsWeb>();
        DontDestroyOnLoad(go);

        _instance = comp;

        return comp;
    }

    /// <summary>
    /// The callback runs before the token is stored, so IsLogin is still false inside it; a failed
    /// or unparsable response reports false and leaves the token unset.
    /// </summary>
    public void Login(string userUid, Action<bool> callBack = null)
    {
        var json = new JSONObject();
        json.AddField("snType", (int)_snType);
        json.AddField("clientType", (int)_clientType);
        json.AddField("langCode", Application.systemLanguage.ToString());
        json.AddField("clientVersion", "1.0");
        json.AddField("snUserId", userUid);

        StartCoroutine(Request("CreateAccount", json, (resp, error) =>
        {
            var respJSON = JSONNode.Parse(resp);
            var success = respJSON != null && respJSON["success"].AsBool;

            if(callBack != null)
            {
                callBack(success);
            }

            if(!success) return;

            var token = respJSON["response"]["token"].AsObject;

            _userId = token["user_id"].AsInt;
            _internalToken = (string)token["access_token"];
           
            // Runs after the token and user id are set, so each replayed event carries them.
            CheckEventsInCache();
        }));
    }


    public void TrackEvent(string eventName)
    {
        TrackEvent(eventName, new Dictionary<string, object>());
    }

    public void TrackEvent(string eventName, Dictionary<string, object> eventParams)
    {
        // Events tracked before Login succeeds are kept in PlayerPrefs rather than dropped.
        if (!IsLogin)
        {
            CacheEventToLocalStorage(eventName, eventParams);
            return;
        }

        var json = new JSONObject();

        foreach (var param in eventParams)
        {
            var value = param.Value;
            json.AddField(param.Key, value);
        }

        // No callback is passed, so a failed send is neither retried nor cached.
        StartCoroutine(Request(eventName, json));
    }

    private IEnumerator Request(string path, JSONObject json, Action<string, string> callBack = null)
    {
        // CreateAccount is the call that obtains the token, so it is the only request sent without
        // credentials.
        if(path != "CreateAccount")
        {
            json.AddField("access_token", _internalToken);
            json.AddField("userId", _userId);
        }

        var url = "" + path;

        var parameters = new Dictionary<string, string>
        {
            { "game_id", _gameId.ToString() }
        };

        AddParametrsToUrl(parameters, ref url);

        var headers = new Dictionary<string, string>
        {
            { "Content-Type", "application/json" }
        };


        var data = Encoding.UTF8.GetBytes(json.ToString());

        var www = new WWW(url, data, headers);

        yield return www;

        if (callBack != null)
        {
            var resp = string.Empty;

            // On error the callback receives an empty string along with the error text.
            if (www.error == null)
            {
                resp = Encoding.UTF8.GetString(www.bytes);
            }

            callBack(resp, www.error);
        }
    }

    /// <summary>
    /// Appends a query string with "&amp;" only between pairs: { game_id: 7 } gives "?game_id=7",
    /// two pairs a=1, b=2 give "?a=1&amp;b=2".
    /// </summary>
    private static void AddParametrsToUrl(Dictionary<string, string> parameters, ref string url)
    {
        var length = parameters.Count;
        url += "?";

        var counter = 0;
        foreach (var keyValue in parameters)
        {
            url += keyValue.Key + "=" + keyValue.Value;
            if (counter < length - 1)
                url += "&";

            counter++;
        }
    }

    private void CacheEventToLocalStorage(string eventName, Dictionary<string, object> eventParams)
    {
        var json = new JSONObject();
        json.AddField("event", eventName);

        var jsonClass = new JSONObject(JSONObject.Type.ARRAY);

        foreach (var param in eventParams)
        {
            var field = new JSONObject();
            field.AddField("name", param.Key);
            field.AddField("value", param.Value);
            jsonClass.Add(field);
        }

        json.AddField("data", jsonClass);

        // GetInt returns 0 when the key is absent, so the first cached event goes to index 0.
        var i = PlayerPrefs.GetInt(LAST_EVENT_IN_CACHE_KEY);

        PlayerPrefs.SetString(EVENTS_CACHE_KEY + i, json.ToString());
        PlayerPrefs.SetInt(LAST_EVENT_IN_CACHE_KEY, i + 1);
    }

    private void CheckEventsInCache()
    {
        var amountEventInStorage = PlayerPrefs.GetInt(LAST_EVENT_IN_CACHE_KEY);

        if (amountEventInStorage == 0)
            return;

        for (var i = 0; i < amountEventInStorage; i++)
        {
            var eventKey = EVENTS_CACHE_KEY + i;
            var eventsJson = PlayerPrefs.GetString(eventKey);
            var eventsClassJson = JSONNode.Parse(eventsJson);
            var jsonClass = eventsClassJson.AsObject;
            var eventName = (string) jsonClass["event"];

            var jsonObject = new JSONObject();

            for (var j = 0; j < jsonClass["data"].Count; j++)
            {
                var name = (string) jsonClass["data"][j]["name"];
                object value = jsonClass["data"][j]["value"];
                jsonObject.AddField(name, value);
            }
            // Each cached event is sent under its own event name, with its name/value pairs
            // rebuilt as flat fields.
            StartCoroutine(Request(eventName, jsonObject));

            // The key is removed as soon as the request starts, without waiting for its result.
            PlayerPrefs.DeleteKey(eventKey);

            // With 3 stored events the counter becomes 2, 1, then 0, so the cache reads as empty
            // after the loop and new events restart at index 0.
            PlayerPrefs.SetInt(LAST_EVENT_IN_CACHE_KEY, amountEventInStorage - i - 1);
        }
    }
}
