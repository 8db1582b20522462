/*
 * A typed reply that holds the raw text and a ResponseData<T> envelope with status, data, message
 * and code.
 */
using UnityEngine;

public class GameServerResponse<T> {
    public GameServerResponseStatus status;
    public string responseString;
    public ResponseData<T> responseData;
}

public class ResponseData<T> {
    public string status;
    public T data;
    public string message;
    public int code;
}
