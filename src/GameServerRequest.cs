/*
 * Base types for untyped server requests, plus JSONUtilityData, whose ToString uses JsonUtility to
 * serialize the serializable fields of whatever subclass it is called on.
 */
using System;
using SimpleJSON;
using UnityEngine;
using UnityEngine.Networking;

[Serializable]
public class JSONUtilityData {
    public override string ToString() {
        return JsonUtility.ToJson(this);
    }
}

public abstract class GameServerRequest {
    public string path;
    public GameServerCallback callback;
    /// <summary>
    /// A request reports JSONClass as its response type unless it sets another value.
    /// </summary>
    public GameServerResponseDataType responseDataType = GameServerResponseDataType.JSONClass;
}
