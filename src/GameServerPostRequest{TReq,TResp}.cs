/*
 * A POST request with a typed body of TReq, whose callback receives TResp data.
 */
using SimpleJSON;
using UnityEngine;
using UnityEngine.Networking;

public class GameServerPostRequest<TReq, TResp> : GameServerRequest<TResp>
{
    public TReq postData;
}
