/*
 * An untyped server reply with status, error details, raw text, and parsed JSON held either as an
 * object or as an array.
 */
using SimpleJSON;
using UnityEngine;
using UnityEngine.Networking;

public class GameServerResponse
{
    public GameServerResponseStatus status;
    public string gameErrorMessage;
    public int errorCode;
    public string responseString;
    public GameServerResponseDataType dataType;
    public JSONClass data;
    public JSONArray arrayData;
}
