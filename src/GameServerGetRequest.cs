/*
 * An untyped GET request that adds nothing to the GameServerRequest fields.
 */
using SimpleJSON;
using UnityEngine;
using UnityEngine.Networking;

public class GameServerGetRequest : GameServerRequest
{
}
