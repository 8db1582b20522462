/*
 * An untyped POST request that carries its body as a SimpleJSON JSONObject.
 */
using SimpleJSON;
using UnityEngine;
using UnityEngine.Networking;

public class GameServerPostRequest : GameServerRequest
{
    public JSONObject postData;
}
