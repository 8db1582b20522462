/*
 * Base for typed requests: a path plus a callback that receives data of type T.
 */
using Tournaments.Network;
using UnityEngine;
using UnityEngine.Networking;

public abstract class GameServerRequest<T> {
    public string path;
    public GameServerDataCallback<T> callback;
}
