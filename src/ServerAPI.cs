using System;
using System.Collections.Generic;
using GS;
using GS.Models;
using GS.Models.Requests;
using GS.Models.Responses;

/// <summary>
/// The game server's calls, sent through GS.Server as signed MessagePack. Calls made after login
/// carry the session as a Bearer authorization; login and versions need none.
/// </summary>
public static class ServerAPI
{
    private static string Authorization
    {
        get
        {
            var session = Server.Instance.Session;
            return string.IsNullOrEmpty(session) ? null : "Bearer " + session;
        }
    }

    public static void Login(RequestLogin request, Action<ServerError, ResponseLogin> callback)
    {
        Server.Instance.Request("login", null, request, callback);
    }

    /// <summary>
    /// The check a following save must send, with counters and the server time.
    /// </summary>
    public static void Check(Action<ServerError, ResponseCheck> callback)
    {
        Server.Instance.Request("check", Authorization, callback);
    }

    /// <summary>
    /// Sends the check this client holds; when it is the server's, the reply carries no state.
    /// </summary>
    public static void Load(long check, Action<ServerError, ResponseLoad> callback)
    {
        Server.Instance.Request("load/" + check, Authorization, callback);
    }

    /// <summary>
    /// The callback gets the new check the server issued for the stored save.
    /// </summary>
    public static void Save(RequestSave request, Action<ServerError, long> callback)
    {
        Server.Instance.Request<RequestSave, ResponseSave>("save", Authorization, request,
            (error, response) => callback(error, error == null && response != null ? response.Check : 0));
    }

    public static void Problem(Exception exception, Action<ServerError> callback)
    {
        var payload = new Dictionary<string, string> { { "message", exception.ToString() } };
        Server.Instance.Request("problem", Authorization, payload, callback);
    }

    public static void Name(string userName)
    {
        var payload = new Dictionary<string, string> { { "name", userName } };
        Server.Instance.Request("name", Authorization, payload, (Action<ServerError>) null);
    }

    public static void Versions(Platform platform, Action<ServerError, ResponseVersions> callback)
    {
        Server.Instance.Request("versions/" + platform.ToString().ToLowerInvariant(), null, callback);
    }

    public static void Events(Action<ServerError, List<ResponseEvent>> callback)
    {
        Server.Instance.Request("events", Authorization, callback);
    }

    public static void Offers(Action<ServerError, List<ResponseOffer>> callback)
    {
        Server.Instance.Request("offers", Authorization, callback);
    }

    public static void Deposit(RequestDeposit request, Action<ServerError, ResponseDeposit> callback)
    {
        Server.Instance.Request("deposit", Authorization, request, callback);
    }

    /// <summary>
    /// The player's running and finished tournaments, with the player's score and place in each.
    /// </summary>
    public static void Tournaments(Action<ServerError, ResponseTournamentsStatus> callback)
    {
        Server.Instance.Request("tournaments", Authorization, callback);
    }

    public static void TournamentsUpdate(int score, Action<ServerError, ResponseTournamentsUpdate> callback)
    {
        var payload = new Dictionary<string, int> { { "score", score } };
        Server.Instance.Request("tournaments/update", Authorization, payload, callback);
    }

    public static void FbGifts(Action<ServerError, ResponseFbGifts> callback)
    {
        Server.Instance.Request("fb/gifts", Authorization, callback);
    }

    public static void FbGiftsSend(RequestFbGiftsSend request, Action<ServerError> callback)
    {
        Server.Instance.Request("fb/gifts/send", Authorization, request, callback);
    }

    public static void FbGiftsAccept(RequestFbGiftsAccept request, Action<ServerError> callback)
    {
        Server.Instance.Request("fb/gifts/accept", Authorization, request, callback);
    }
}
