/*
 * Holds a server reply's status, numeric code and error text, and turns the raw status string into
 * a GameServerResponseStatus value.
 */
using System;
using UnityEngine;

[Serializable]
public class BaseServerResponce {
    [SerializeField]
    protected string status;
    public int code;
    public string gameErrorMessage;

    /// <summary>
    /// The match is exact and case-sensitive. "ok" gives Ok and "WWWerror" gives ServerError. Any
    /// other value, including null or "OK", gives GameError.
    /// </summary>
    public GameServerResponseStatus Status {
        get {
            if ("ok".Equals(status)) {
                return GameServerResponseStatus.Ok;
            }

            if ("WWWerror".Equals(status)) {
                return GameServerResponseStatus.ServerError;
            }

            return GameServerResponseStatus.GameError;
        }
    }

    public string RawStatus => status;

    public void SetStatus(string serverStatus) {
        status = serverStatus;
    }
}
